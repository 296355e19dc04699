/*
 * Asks the combat UI to play the fleeting display for one character ID and waits until it
 * finishes.
 */
using Tools;
using System.Collections;

public class CharacterFleetingUIAction : CombatAction
{
    private int _ID;

    public CharacterFleetingUIAction(int id)
    {
        _ID= id;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TryPlayCharacterFleeting(_ID);
    }
}
