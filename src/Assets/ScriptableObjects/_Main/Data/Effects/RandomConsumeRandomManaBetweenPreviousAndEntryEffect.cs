/*
 * Consumes a random amount of mana from the main mana bar, rolled between the inherited
 * PreviousExitValue and entryVariable, with jump animation information taken from the caster.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RandomConsumeRandomManaBetweenPreviousAndEntry_Effect", menuName = "ScriptableObjects/Data/Effects/Random Consume Random Mana Between PreviousAndEntry", order = 1)]
public class RandomConsumeRandomManaBetweenPreviousAndEntryEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        // Unity's integer Random.Range excludes its upper bound, so the +1 makes entryVariable
        // reachable: previous 1 and entry 3 rolls 1, 2 or 3.
        int randomAmount = Random.Range(PreviousExitValue, entryVariable + 1);
        // A roll of zero or less consumes nothing and fails the effect with exit amount 0.
        if (randomAmount <= 0)
        {
            return false;
        }

        JumpAnimationInformation jumpInformation = stats.GenerateUnitJumpInformation(caster.ID, caster.IsUnitCharacter);
        exitAmount = stats.MainManaBar.ConsumeRandomMana(randomAmount, jumpInformation, "");

        return exitAmount > 0;
    }
}
