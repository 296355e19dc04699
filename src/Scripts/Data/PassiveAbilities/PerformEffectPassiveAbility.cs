/*
 * Each time it triggers, this passive queues an EffectAction that runs the configured effects for
 * the sending unit. The args are ignored, and connect and disconnect do nothing.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "PerformEffect_PA", menuName = "ScriptableObjects/Data/PassiveAbilities/PerformEffect", order = 1)]
public class PerformEffectPassiveAbility : BasePassiveAbilitySO
{
    [Header("Passive Effects")]
    public EffectInfo[] effects;

    protected override bool IsPassiveImmediate => false;
    protected override bool DoesPassiveTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        IUnit unit = sender as IUnit;

         CombatManager.Instance.AddSubAction(new EffectAction(effects, unit));
    }

    public override void OnPassiveConnected(IUnit unit)
    {

    }

    public override void OnPassiveDisconnected(IUnit unit)
    {

    }
}
