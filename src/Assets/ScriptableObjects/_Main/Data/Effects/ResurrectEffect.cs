/*
 * Brings dead characters back into empty character slots among the targets, choosing each one at
 * random from the combat's pool of possible resurrections.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Resurrect_Effect", menuName = "ScriptableObjects/Data/Effects/Resurrect", order = 1)]
public class ResurrectEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        var possibleCharacters = stats.GetPossibleResurrectionCharacters();

        foreach (var target in targets)
        {
            // Stops early once the pool is exhausted, so any further empty slots stay empty.
            if (possibleCharacters.Count <= 0)
            {
                break;
            }
            
            // Occupied slots and enemy slots are skipped.
            if (!target.HasUnit && target.IsTargetCharacterSlot)
            {
                int randomIndex = Random.Range(0, possibleCharacters.Count);
                CharacterCombat character = possibleCharacters[randomIndex];
                // Removing the pick keeps one character from being chosen for two slots; it is
                // removed even if the resurrection then fails.
                possibleCharacters.RemoveAt(randomIndex);
                // entryVariable is forwarded to ResurrectDeadCharacter.
                if (stats.ResurrectDeadCharacter(character, target.SlotID, entryVariable))
                {
                    exitAmount += 1;
                }
            }
        }
        return exitAmount > 0;
    }
}
