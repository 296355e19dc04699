/*
 * Holds two arrays, character IDs and their new slot IDs, plus the swap kind, and asks the combat
 * UI to show the swap when executed.
 */
using System.Collections;

public class CharacterSlotsHaveSwappedUIAction : CombatAction
{
    private int[] _IDs;
    private int[] _newSlotIDs;
    private SwapType _swapType;

    public CharacterSlotsHaveSwappedUIAction(int[] IDs, int[] newSlotIDs, SwapType swapType)
    {
        _IDs = IDs;
        _newSlotIDs = newSlotIDs;
        _swapType = swapType;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.SwapCharacters(_IDs, _newSlotIDs, _swapType);
    }
}
