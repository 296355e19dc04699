/*
 * Queues a character swap between two slots as a combat action, calling the slot manager with the
 * character-swap type and then waiting one frame.
 */
using System.Collections;
using UnityEngine;

public class SwapCharactersAction : CombatAction
{
    int _firstSlot;
    int _secondSlot;

    public SwapCharactersAction(int firstSlot, int secondSlot)
    {
        _firstSlot = firstSlot;
        _secondSlot = secondSlot;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        stats.combatSlots.SwapCharacters(_firstSlot, _secondSlot, 
            false, SwapType.CharacterSwap);

        yield return null;
    }
}
