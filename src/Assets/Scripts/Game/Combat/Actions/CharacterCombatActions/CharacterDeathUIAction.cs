/*
 * Forwards a character's death to the combat UI, with a flag that chooses whether the death sound
 * plays, and waits on the UI routine.
 */
using Tools;
using System.Collections;

public class CharacterDeathUIAction : CombatAction
{
    private int _ID;
    private bool _playDeathSound;

    public CharacterDeathUIAction(int id, bool playDeathSound)
    {
        _ID = id;
        _playDeathSound = playDeathSound;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TrySetCharacterDeathStatus(_ID, _playDeathSound);
    }
}
