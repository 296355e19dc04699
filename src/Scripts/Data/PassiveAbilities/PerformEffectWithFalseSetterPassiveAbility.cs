/*
 * On trigger, first sets any BooleanReference passed as args to false, refusing the request it
 * stands for. It then queues an EffectAction running the configured effects for the sending unit.
 * Connect and disconnect do nothing.
 */
using UnityEngine;
 
[CreateAssetMenu(fileName = "new_PEWFS_PA", menuName = "ScriptableObjects/Data/PassiveAbilities/Perform Effect With False Setter", order = 1)]
public class PerformEffectWithFalseSetterPassiveAbility : BasePassiveAbilitySO
{
    [Header("Passive Effects")]
    public EffectInfo[] effects;

    protected override bool IsPassiveImmediate => true;
    protected override bool DoesPassiveTrigger => true;

    protected override void TriggerPassive(object sender, object args)
    {
        BooleanReference booleanToSetFalse = args as BooleanReference;

        // Effects are still queued when args is not a BooleanReference; only the write of false is
        // skipped.
        if(booleanToSetFalse != null)
        {
            booleanToSetFalse.value = false;
        }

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
