/*
 * Resolves one queued character death. It stops if the character has left the field, is still
 * alive with health above zero, or cannot die. Otherwise it runs the death, removes the character
 * when asked to, and queues a withering check as a sub-action.
 */
using System.Collections;

public class CharacterDeathAction : CombatAction
{
    private int _characterID;
    private IUnit _killer;
    private DeathType _deathType;

    public CharacterDeathAction(int characterID, IUnit killer, DeathType deathType)
    {
        _characterID = characterID;
        _killer = killer;
        _deathType = deathType;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        CharacterCombat character = stats.TryGetCharacterOnField(_characterID);
        if (character == null)
            yield break;

        // Death goes ahead if either check fails. For example, a character still flagged alive but
        // at 0 health is processed.
        if (character.IsAlive && character.CurrentHealth > 0)
            yield break;

        if (!character.CanUnitDie)
            yield break;

        DeathReference killer = new DeathReference(_killer, false);
        character.CharacterDeath(killer, _deathType, out var shouldRemove);
        if (shouldRemove)
        {
            stats.RemoveCharacter(_characterID);
        }

        CombatManager.Instance.AddSubAction(new CharacterWitheringAction());
    }
}
