/*
 * Processes immediately, rather than queuing, an action that switches combat to the configured
 * alternative environment, which is FirstEnvironment unless set otherwise. Always returns true
 * with exitAmount 0.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "ChangeToEnvironment_new_Effect", menuName = "ScriptableObjects/Data/Effects/Change To Alternative Environment", order = 1)]
public class ChangeToAlternativeEnvironmentEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        CombatManager.Instance.ProcessImmediateAction(new SetAlternativeEnvironment(_parameter));
        return true;
    }
    
    [SerializeField] private CombatEnvironmentParameter _parameter = CombatEnvironmentParameter.FirstEnvironment;
}
