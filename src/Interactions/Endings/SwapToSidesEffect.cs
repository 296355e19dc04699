/*
 * Pushes each distinct unit in the target slots one step left or right, picked at random per unit,
 * and tries the other side when the first choice is blocked. Targets are deduplicated into
 * character and enemy lists as in the one-sided swap. Characters use the character-slot swap,
 * enemies use the enemy-slot check and swap, and exitAmount counts the swaps that succeed.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SwapToSides_Effect", menuName = "ScriptableObjects/Data/Effects/SwapToSides_Effect", order = 1)]
public class SwapToSidesEffect : EffectSO
{
    #region EffectSO Implementation
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount) 
    {
        exitAmount = 0;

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

        foreach (IUnit unit in characters)
        {
            // Random.Range with int bounds excludes the upper bound, so this yields 0 or 1. That
            // maps to -1 or +1 with equal odds.
            int direction = (Random.Range(0, 2) * 2) - 1;
            if ((unit.SlotID + direction) >= 0 && (unit.SlotID + direction) < stats.combatSlots.CharacterSlots.Length)
            {
                if (stats.combatSlots.SwapCharacters(unit.SlotID, unit.SlotID + direction, true, SwapType.CharacterSwap))
                {
                    exitAmount += 1;
                }
            }
            else
            {
                // The other side is tried only when the first choice falls outside the character
                // slots. If an in-range swap itself fails, there is no retry.
                direction *= -1;
                if ((unit.SlotID + direction) < 0 || (unit.SlotID + direction) >= stats.combatSlots.CharacterSlots.Length)
                {
                    continue;
                }

                if (stats.combatSlots.SwapCharacters(unit.SlotID, unit.SlotID + direction, true, SwapType.CharacterSwap))
                {
                    exitAmount += 1;
                }
            }
        }

        foreach (IUnit unit in enemies)
        {
            // A roll of 0 gives -1 (left) and a roll of 1 gives Size (right). For example, a
            // size-2 enemy at slot 3 picks slot 2 or slot 5.
            int direction = (Random.Range(0, 2) * (unit.Size + 1)) - 1;
            if (stats.combatSlots.CanEnemiesSwap(unit.SlotID, unit.SlotID + direction, out int unitSize, out int otherUnitSlot))
            {
                if (stats.combatSlots.SwapEnemies(unit.SlotID, unitSize, unit.SlotID + direction, otherUnitSlot, false, SwapType.EnemySwap))
                {
                    exitAmount += 1;
                }
            }
            else
            {
                // Flips to the opposite side when CanEnemiesSwap refuses. A left attempt becomes
                // SlotID + Size, and a right attempt becomes SlotID - 1.
                direction = direction < 0 ? unit.Size : -1;  
                if (!stats.combatSlots.CanEnemiesSwap(unit.SlotID, unit.SlotID + direction, out int unitSize2, out int otherUnitSlot2)) 
                {
                    continue;
                }

                if (stats.combatSlots.SwapEnemies(unit.SlotID, unitSize2, unit.SlotID + direction, otherUnitSlot2, false, SwapType.EnemySwap))
                {
                    exitAmount += 1;
                }
            }
        }

        return exitAmount > 0;
    }
    #endregion
}
