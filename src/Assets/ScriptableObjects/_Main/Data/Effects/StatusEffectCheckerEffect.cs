/*
 * Tests the occupied targets for one status type. In all-mode every unit must have it; in any-mode
 * one unit is enough. The result comes only through the boolean, and the exit amount stays 0.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StatusEffectChecker_NEW_Effect", menuName = "ScriptableObjects/Data/Effects/Status Effect Checker", order = 1)]
public class StatusEffectCheckerEffect : EffectSO
{
    [SerializeField] private bool _allTargetsHaveStatusEffect = true;
    [SerializeField] private StatusEffectType _statusEffectCheck = StatusEffectType.Cursed;
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        // Guards the final result so that a target set with no units never passes all-mode
        // vacuously.
        bool validCheck = false;
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit)
            {
                validCheck = true;
                bool hasStatusEffect = targets[i].Unit.ContainsStatusEffect(_statusEffectCheck);
                
                // All-mode fails on the first unit that lacks the status; any-mode succeeds on the
                // first unit that has it.
                if (_allTargetsHaveStatusEffect)
                {
                    if (!hasStatusEffect)
                    {
                        return false;
                    }
                }
                else
                {
                    if (hasStatusEffect)
                    {
                        return true;
                    }
                }
            }
        }
        
        // Reached only when no early return fired: all-mode passes if at least one unit was
        // checked, and any-mode fails.
        return validCheck && _allTargetsHaveStatusEffect;
    }
}
