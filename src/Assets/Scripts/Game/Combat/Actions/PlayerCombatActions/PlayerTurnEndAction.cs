/*
 * Ends the player's turn. Each living character runs its turn end, the yellow mana is emptied, the
 * character slots end their turn and the UI leaves player mode. The second part is then queued as
 * a sub-action.
 */
using System.Collections;

public class PlayerTurnEndAction : CombatAction
{
    public override IEnumerator Execute(CombatStats stats)
    {
        foreach (CharacterCombat character in stats.CharactersOnField.Values)
        {
            if (character.IsAlive)
            {
                character.PlayerTurnEnd();
            }
        }

        stats.YellowManaBar.ConsumeAllMana();
        stats.combatSlots.CharacterSlotTurnEnd();
        stats.combatUI.OnPlayerTurnUpdate(false);

        CombatManager.Instance.AddSubAction(new PlayerTurnEndSecondPartAction());
        yield break;
    }
}
