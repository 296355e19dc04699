/*
 * Passes a character's new health color, given as a mana color asset, to the combat UI and waits
 * for the change to be shown.
 */
using System.Collections;

public class CharacterHealthColorChangeUIAction : CombatAction
{
    private int _id;
    private ManaColorSO _healthColor;

    public CharacterHealthColorChangeUIAction(int id, ManaColorSO healthColor)
    {
        _id = id;
        _healthColor = healthColor;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TryChangeCharacterHealthColor(_id, _healthColor);
    }
}
