/*
 * Uses the selected ability of the character shown in the info panel and pays with the UI's
 * current cost array. It does nothing when the panel shows an enemy, shows no unit (ID -1), or
 * shows a character that is no longer on the field.
 */
using UnityEngine;

public class PerformAbilityPressedImmediateAction : IImmediateAction
{
    public void Execute(CombatStats stats)
    {
        int unitInInformationID = stats.combatUI.UnitInInfoID;
        if(!stats.combatUI.IsInfoFromCharacter || unitInInformationID == -1)
        {
            return;
        }

        FilledManaCost[] currentCostArray = stats.combatUI.CurrentCostArray;
        CharacterCombat characterCombat = stats.TryGetCharacterOnField(unitInInformationID);
        CharacterCombatUIInfo characterCombatUI = stats.combatUI.TryGetCharacterInfo(unitInInformationID);
        if(characterCombat == null)
        {
            return;
        }
        characterCombat.UseAbility(characterCombatUI.SelectedAbility, currentCostArray);
    }
}
