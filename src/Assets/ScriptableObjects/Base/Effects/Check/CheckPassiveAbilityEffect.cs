/*
 * Counts into exitAmount the occupied target slots whose unit contains a passive ability of the
 * serialized _type. Returns true when at least one unit has it; empty slots and an empty targets
 * array give 0 and false.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "Check_Passive_new_Effect", menuName = "ScriptableObjects/Data/Effects/Check Passive Ability", order = 1)]
public class CheckPassiveAbilityEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        foreach (var targetSlot in targets)
        {
            if (targetSlot.HasUnit && targetSlot.Unit.ContainsPassiveAbility(_type))
            {
                exitAmount += 1;
            }
        }
        return exitAmount > 0;
    }
    [SerializeField] private PassiveAbilityTypes _type;
}
