/*
 * Triggers the combat UI's not-damaged display for one character and damage type, and waits for it
 * to finish.
 */
using Tools;
using System.Collections;

public class CharacterNotDamagedUIAction : CombatAction
{
    private int _ID;
    private DamageType _type;

    public CharacterNotDamagedUIAction(int id, DamageType type)
    {
        _ID = id;
        _type = type;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TryNotDamageCharacter(_ID, _type);
    }
}
