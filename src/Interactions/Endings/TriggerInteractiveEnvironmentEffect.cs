/*
 * Queues a UI action on the combat manager to trigger interactive environment content, passing
 * along the effect's entryVariable. It always succeeds and exits with zero.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "TriggerInteractiveEnvironment_Effect", menuName = "ScriptableObjects/Data/Effects/Trigger Interactive Environment", order = 1)]
public class TriggerInteractiveEnvironmentEffect : EffectSO
{
    #region EffectSO Implementation
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount) 
    {
        CombatManager.Instance.AddUIAction(new TriggerInteractiveEnvironmentUIAction(entryVariable));
        
        exitAmount = 0;

        return true;
    }
    #endregion
}
