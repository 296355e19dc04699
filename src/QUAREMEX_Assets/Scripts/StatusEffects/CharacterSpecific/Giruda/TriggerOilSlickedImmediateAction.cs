// Oil-Slicked's trigger: the directly damaged unit slips one place to a random side (the other side if that one is
// out of the field), swapping with whatever is there.
using UnityEngine;

public class TriggerOilSlickedImmediateAction : IImmediateAction
{
    private IUnit _unit;

    public TriggerOilSlickedImmediateAction(IUnit unit)
    {
        _unit = unit;
    }

    public void Execute(CombatStats stats)
    {
        if (_unit == null || !_unit.IsAlive)
            return;

        if (_unit.IsUnitCharacter)
        {
            SlipCharacter(stats);
        }
        else
        {
            SlipEnemy(stats);
        }
    }

    private void SlipCharacter(CombatStats stats)
    {
        if (stats.TryGetCharacterOnField(_unit.ID) == null)
            return;

        int slotCount = stats.combatSlots.CharacterSlots.Length;
        int direction = (Random.Range(0, 2) * 2) - 1;

        if (_unit.SlotID + direction < 0 || _unit.SlotID + direction >= slotCount)
        {
            direction *= -1;

            if (_unit.SlotID + direction < 0 || _unit.SlotID + direction >= slotCount)
                return;
        }

        stats.combatSlots.SwapCharacters(_unit.SlotID, _unit.SlotID + direction, true, SwapType.OilSlicked);
    }

    private void SlipEnemy(CombatStats stats)
    {
        if (stats.TryGetEnemyOnField(_unit.ID) == null)
            return;

        //Left is the slot before the enemy, right is the slot after all of its size
        int direction = (Random.Range(0, 2) * (_unit.Size + 1)) - 1;

        if (!stats.combatSlots.CanEnemiesSwap(_unit.SlotID, _unit.SlotID + direction, out int unitSwapSlot, out int otherSwapSlot))
        {
            direction = direction < 0 ? _unit.Size : -1;

            if (!stats.combatSlots.CanEnemiesSwap(_unit.SlotID, _unit.SlotID + direction, out unitSwapSlot, out otherSwapSlot))
                return;
        }

        //A bigger unit on the other side is swapped from its first slot
        int otherSlot = _unit.SlotID + direction;
        if (stats.combatSlots.EnemySlots[otherSlot].HasUnit)
            otherSlot = stats.combatSlots.EnemySlots[otherSlot].Unit.SlotID;

        stats.combatSlots.SwapEnemies(_unit.SlotID, unitSwapSlot, otherSlot, otherSwapSlot, true, SwapType.OilSlicked);
    }
}
