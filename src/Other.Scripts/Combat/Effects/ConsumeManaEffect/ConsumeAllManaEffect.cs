/*
 * Consumes all mana from the main mana bar, using the caster's jump information and the
 * mana-consumed sound. exitAmount is the amount the bar reports, so an empty bar gives false.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_EffectData", menuName = "ScriptableObjects/Data/Effects/ConsumeAllManaEffect", order = 1)]
public class ConsumeAllManaEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        var jumpInfo = stats.GenerateUnitJumpInformation(caster.ID, caster.IsUnitCharacter);
        string soundAmount = stats.audioController.manaConsumedSound;
        exitAmount = stats.MainManaBar.ConsumeAllMana(jumpInfo, soundAmount);
        return exitAmount > 0;
    }
}
