/*
 * Moves each distinct unit found in the target slots one step toward a side fixed in the
 * inspector. Targets are first split into character and enemy lists. Characters then go through
 * the character-slot swap, and enemies through the enemy-slot check and swap. exitAmount counts
 * the swaps that succeed, and the effect succeeds when at least one happened.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SwapToOneSide_new_Effect", menuName = "ScriptableObjects/Data/Effects/Swap To One Side", order = 1)]
public class SwapToOneSideEffect : EffectSO
{
    #region Inspector Parameters
    [SerializeField] private bool _swapRight = true;
    #endregion
    #region EffectSO Implementation
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount) 
    {
        exitAmount = 0;

        // The Contains checks make sure a unit seen in several targeted slots, such as a wide
        // enemy, is moved only once.
        List<IUnit> characters = new List<IUnit>();
        List<IUnit> enemies = new List<IUnit>();

        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit)
            {
                IUnit target = targets[i].Unit;

                if (target.IsUnitCharacter && !characters.Contains(target))
                {
                    characters.Add(target);
                }
                else if (!target.IsUnitCharacter && !enemies.Contains(target))
                {
                    enemies.Add(target);
                }
            }
        }

        int characterDirection = _swapRight ? 1 : -1;
        foreach (IUnit unit in characters)
        {
            // Characters move by one slot. A character already at the edge, such as slot 0 moving
            // left to -1, is skipped instead of being passed to the swap.
            if ((unit.SlotID + characterDirection) < 0 || (unit.SlotID + characterDirection) >= stats.combatSlots.CharacterSlots.Length)
            {
                continue;
            }

            if (stats.combatSlots.SwapCharacters(unit.SlotID, unit.SlotID + characterDirection, true, SwapType.CharacterSwap))
            {
                exitAmount += 1;
            }
        }

        foreach (IUnit unit in enemies)
        {
            // Enemies can span several slots, so moving right looks at the slot just past their
            // width: a size-2 enemy at slot 1 checks slot 3. Moving left always checks SlotID - 1.
            int direction = _swapRight ? unit.Size : -1;
                
            // CanEnemiesSwap supplies the size and other-slot values that SwapEnemies consumes.
            // When it refuses, the enemy stays put and does not add to the count.
            if (!stats.combatSlots.CanEnemiesSwap(unit.SlotID, unit.SlotID + direction, out int unitSize, out int otherUnitSlot)) 
            {
                continue;
            }

            if (stats.combatSlots.SwapEnemies(unit.SlotID, unitSize, unit.SlotID + direction, otherUnitSlot, false, SwapType.EnemySwap))
            {
                exitAmount += 1;
            }
        }

        return exitAmount > 0;
    }
    #endregion
}
