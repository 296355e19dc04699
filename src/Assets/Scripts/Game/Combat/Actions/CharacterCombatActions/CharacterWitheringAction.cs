/*
 * Checks whether every living character on the field has a withering passive that can trigger. If
 * so, it shows those passives together through one UI action and then kills each living character
 * at once.
 */
using System.Collections;
using System.Collections.Generic;

public class CharacterWitheringAction : CombatAction
{
    public override IEnumerator Execute(CombatStats stats)
    {
        // An empty field starts as invalid, so withering never fires with no characters. Dead
        // characters are skipped and do not block it.
        bool allValid = stats.CharactersOnField.Count > 0;
        List<int> characterIDs = new List<int>();
        List<bool> isUnitCharacter = new List<bool>();
        List<string> passiveNames = new List<string>();

        foreach (CharacterCombat character in stats.CharactersOnField.Values)
        {
            if (character.IsAlive)
            {
                // A single living character that lacks withering, or whose passives cannot
                // trigger, cancels the whole effect.
                if (!character.ContainsPassiveAbility(PassiveAbilityTypes.Withering) || !character.CanPassiveTrigger)
                {
                    allValid = false;
                    break;
                }

                isUnitCharacter.Add(character.IsUnitCharacter);
                characterIDs.Add(character.ID);
                passiveNames.Add(PassiveAbilityTypes.Withering.ToString());
            }
        }

        if (allValid)
        {
            //First we show the passives
            CombatManager.Instance.AddUIAction(new ShowMultiplePassiveInformationUIAction(characterIDs.ToArray(), isUnitCharacter.ToArray(), passiveNames.ToArray()));

            //Than the final kill
            List<CharacterCombat> characterCombats = new List<CharacterCombat>();
            // Living characters are copied into a list first, so stats.RemoveCharacter can run
            // during the kill loop without iterating the field collection.
            foreach (CharacterCombat character in stats.CharactersOnField.Values)
            {
                if (character.IsAlive)
                {
                    characterCombats.Add(character);
                }
            }
            // The killer reference carries no unit, and its flag is true, unlike the false used by
            // CharacterDeathAction.
            DeathReference killer = new DeathReference(null, true);
            foreach (CharacterCombat character in characterCombats)
            {
                // Health is forced to zero before the death call, so the kill does not depend on
                // any earlier damage.
                character.SetHealthTo(0);
                character.CharacterDeath(killer, DeathType.Withering, out var shouldRemove);
                if (shouldRemove)
                {
                    stats.RemoveCharacter(character.ID);
                }
            }
        }
        yield break;
    }
}
