/*
 * Begins the player's turn. It posts a save notification, waits for the turn-start showcase, posts
 * the player-turn-start trigger, starts the character slots and characters, refills the yellow
 * mana bar and switches the UI to player mode.
 */
using Tools;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;

public class PlayerTurnStartAction : CombatAction
{
    public override IEnumerator Execute(CombatStats stats)
    {
        CombatManager.Instance.PostNotification(Utils.saveGameNtf, null);

        yield return stats.combatUI.Showcase2DInformation("Player", "Turn Start");

        CombatManager.Instance.PostNotification(TriggerCalls.OnMiscPlayerTurnStart.ToString(), null);

        stats.combatSlots.CharacterSlotTurnStart();
        foreach (CharacterCombat character in stats.CharactersOnField.Values)
        {
            // Unlike the turn end, this loop calls PlayerTurnStart on every character, living or
            // not.
            character.PlayerTurnStart();
        }

        stats.YellowManaBar.FillManaBar(stats.yellowManaColor);
        stats.combatUI.OnPlayerTurnUpdate(true);
    }
}
