/*
 * Reorders units over a contiguous slot range on each side of combat. It scans the targets for the
 * lowest and highest slot reached per side, then asks the combat slots to mass-swap characters and
 * enemies separately over those ranges. The exit amount is the sum of both swap results, and the
 * effect succeeds only if that sum is positive.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "MassSwapZone_Effect", menuName = "ScriptableObjects/Data/Effects/MassSwapZone_Effect", order = 1)]
public class MassSwapZoneEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        int charactersLowestSlot = 5; // starting at 5 so if it isn't updated then it won't move
        int charactersHighestSlot = -1; // starting at negative value to progress it further
        int enemiesLowestSlot = 5;
        int enemiesHighestSlot = -1;
        foreach (var accessSlot in targets)
        {
            // An occupied target maps to its unit's own slot ID and size, so a target on the
            // second cell of a wide enemy still counts from that enemy's first slot.
            int start = accessSlot.HasUnit ? accessSlot.Unit.SlotID : accessSlot.SlotID;
            int size = accessSlot.HasUnit ? accessSlot.Unit.Size : 1;
            if (accessSlot.IsTargetCharacterSlot)
            {
                charactersLowestSlot = Mathf.Min(charactersLowestSlot, start);
                charactersHighestSlot = Mathf.Max(charactersHighestSlot, start);
            }
            else
            {
                enemiesLowestSlot = Mathf.Min(enemiesLowestSlot, start);
                // The enemy range end includes the unit's width: an enemy at slot 1 with size 2
                // pushes the highest slot to 2.
                enemiesHighestSlot = Mathf.Max(enemiesHighestSlot, start + size - 1);
            }
        }

        // Skipped when only one slot was found on this side (low equals high) or when no target
        // landed on this side (low still 5).
        if (charactersLowestSlot != charactersHighestSlot && charactersLowestSlot < 5)
        {
            exitAmount += stats.combatSlots.MassCharacterSwapping(charactersLowestSlot, charactersHighestSlot);
        }


        if (enemiesLowestSlot != enemiesHighestSlot && enemiesLowestSlot < 5)
        {
            exitAmount += stats.combatSlots.MassEnemySwapping(enemiesLowestSlot, enemiesHighestSlot);
        }

        return exitAmount > 0;
    }
}
