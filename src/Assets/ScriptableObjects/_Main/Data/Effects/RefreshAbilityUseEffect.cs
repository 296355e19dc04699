/*
 * Either refreshes or exhausts the ability use of each occupied target, depending on one
 * serialized flag, and counts the units whose call returned true.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RefreshAbilityUse_Effect", menuName = "ScriptableObjects/Data/Effects/Refresh Ability Use", order = 1)]
public class RefreshAbilityUseEffect : EffectSO
{
    /// <summary>
    /// When true, ExhaustAbilityUse is called instead of RefreshAbilityUse, so one asset does only
    /// one of the two.
    /// </summary>
    [SerializeField] private bool _doesExhaustInstead;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit)
            {
                if (_doesExhaustInstead ? targets[i].Unit.ExhaustAbilityUse() : targets[i].Unit.RefreshAbilityUse())
                {
                    exitAmount += 1;
                }
            }
        }

        return exitAmount > 0;
    }
}
