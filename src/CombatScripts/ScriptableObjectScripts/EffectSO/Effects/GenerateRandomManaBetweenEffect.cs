/*
 * Adds entryVariable mana to the caster's side, each point of a color picked at random from
 * possibleMana, optionally scaled by PreviousExitValue first. Consecutive picks of the same color
 * are merged into one AddManaToManaBarAction. Each action is sent at once through CombatManager,
 * so colors arrive in roll order.
 */
using UnityEngine;

/// <summary>
/// Add mana of a random color, between a list of colors, to the caster.
/// </summary>
[CreateAssetMenu(fileName = "GenerateColorManaBetween_Effect", menuName = "ScriptableObjects/Data/Effects/GenerateRandomManaBetween_Effect", order = 1)]
public class GenerateRandomManaBetweenEffect : EffectSO
{
    public ManaColorSO[] possibleMana;
    public bool usePreviousExitValueAsMultiplier;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        // An empty color list fails before any roll.
        if (possibleMana.Length <= 0)
        {
            exitAmount = 0;
            return false;
        }

        if (usePreviousExitValueAsMultiplier)
        {
            entryVariable *= PreviousExitValue;
        }

        exitAmount = entryVariable;
        int generateIndex;

        int lastIndex = -1;
        int iteration = 1;

        // Example: four rolls of indices 1, 1, 0, 1 send 2 of color 1, then 1 of color 0, then 1
        // of color 1.
        for(int i=0; i< entryVariable; i++)
        {
            generateIndex = Random.Range(0, possibleMana.Length);
            if(lastIndex == -1)
            {
                lastIndex = generateIndex;
            }
            else if(lastIndex == generateIndex)
            {
                iteration++;
            }
            else
            {
                CombatManager.Instance.ProcessImmediateAction(new AddManaToManaBarAction(possibleMana[lastIndex], iteration, caster.IsUnitCharacter, caster.ID));
                lastIndex = generateIndex;
                iteration = 1;
            }
        }

        // Flushes the last run. lastIndex stays -1 only when no roll happened, as with
        // entryVariable 0.
        if(lastIndex >= 0)
        {
            CombatManager.Instance.ProcessImmediateAction(new AddManaToManaBarAction(possibleMana[lastIndex], iteration, caster.IsUnitCharacter, caster.ID));
        }

        return true;
    }
}
