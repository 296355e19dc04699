/*
 * Finishes the player turn end by applying overflow mana damage, posting the save notification and
 * starting the enemy slots' turn, in that order.
 */
using System.Collections;
using System.Collections.Generic;
using Tools;

public class PlayerTurnEndSecondPartAction : CombatAction
{
    public override IEnumerator Execute(CombatStats stats)
    {
        CalculateOverflow(stats);
        CombatManager.Instance.PostNotification(Utils.saveGameNtf, null);
        stats.combatSlots.EnemySlotTurnStart();
        yield break;
    }

    /// <summary>
    /// Overflow damage applies only when stored overflow is above zero and every living character
    /// allows overflow to trigger. Otherwise totalOverflowDmg stays 0, the mana stays stored and
    /// nobody is hit.
    /// </summary>
    private void CalculateOverflow(CombatStats stats)
    {//Calculate Overflow
        if (stats.overflowMana.OverflowManaAmount > 0)
        {
            int amountOfCharactersOnField = 0;
            HashSet<int> charactersThatAbsorbOverflow = new HashSet<int>();
            int totalOverflowDmg = 0;
            bool allValid = true;

            foreach (CharacterCombat character in stats.CharactersOnField.Values)
            {
                if (character.IsAlive)
                {
                    amountOfCharactersOnField++;
                    if (character.ShouldAbsorbOverflow) 
                        charactersThatAbsorbOverflow.Add(character.ID);

                    // Once one living character blocks overflow, allValid stays false for the rest
                    // of the loop.
                    if (allValid) allValid = allValid && character.CanOverflowTrigger;
                }
            }

            bool shouldOverflowBeAbsorbed = charactersThatAbsorbOverflow.Count > 0;

            if (allValid)
            {
                //We remove all the overflowMana at once, otherwise it might trigger multiple times
                totalOverflowDmg = stats.overflowMana.DepleteAllStoredMana() * Utils.characterDamagePercentagePerManaOverflow;

                // When absorbers exist, the whole party's share is concentrated on them. For
                // example, 3 stored mana times the per-mana percentage P gives 3P; with 4 living
                // characters and 2 absorbers that becomes 3P*4/2 = 6P for each absorber, using
                // integer division. The absorber count is at least 1 here.
                if (shouldOverflowBeAbsorbed)
                    totalOverflowDmg = (totalOverflowDmg * amountOfCharactersOnField) / charactersThatAbsorbOverflow.Count;
            }
            
            int valueAfterPercentage;
            foreach (CharacterCombat character in stats.CharactersOnField.Values)
            {
                // Each character converts the percentage into its own amount through
                // CalculatePercentualAmount before taking mana damage. When absorbers exist only
                // they are hit; otherwise every living character is hit.
                if (character.IsAlive && totalOverflowDmg > 0)
                {
                    if (shouldOverflowBeAbsorbed)
                    {
                        if (charactersThatAbsorbOverflow.Contains(character.ID))
                        {
                            valueAfterPercentage = character.CalculatePercentualAmount(totalOverflowDmg);
                            character.ManaDamage(valueAfterPercentage, true, DeathType.Overflow);
                        }
                    }
                    else
                    {
                        valueAfterPercentage = character.CalculatePercentualAmount(totalOverflowDmg);
                        character.ManaDamage(valueAfterPercentage, true, DeathType.Overflow);
                    }
                }
            }
        }
    }
}
