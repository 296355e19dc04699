/*
 * Has no trigger behaviour. It queues a ForbiddenFruitConnectedAction when attached and a
 * ForbiddenFruitDisconnectedAction when removed. Each action carries the unit's ID, its side and
 * the _isFirstType flag. TriggerEffects exposes the configured effects to other code.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ForbiddenFruit_new_PA", menuName = "ScriptableObjects/Data/PassiveAbilities/Forbidden Fruit", order = 1)]
public class ForbiddenFruitPassiveAbility : BasePassiveAbilitySO
{
    [Header("Forbidden Fruit Data")]
    [SerializeField] private bool _isFirstType = true;
    [SerializeField] private EffectInfo[] _triggerEffects;

    public EffectInfo[] TriggerEffects => _triggerEffects;

    protected override bool IsPassiveImmediate => false;

    protected override bool DoesPassiveTrigger => false;

    protected override void TriggerPassive(object sender, object args)
    {

    }

    public override void OnPassiveConnected(IUnit unit)
    {
        CombatManager.Instance.AddSubAction(new ForbiddenFruitConnectedAction(unit.ID,unit.IsUnitCharacter, _isFirstType));
    }

    public override void OnPassiveDisconnected(IUnit unit)
    {
        CombatManager.Instance.AddSubAction(new ForbiddenFruitDisconnectedAction(unit.ID, unit.IsUnitCharacter, _isFirstType));
    }
}
