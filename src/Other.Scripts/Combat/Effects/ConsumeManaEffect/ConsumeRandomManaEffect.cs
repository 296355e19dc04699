/*
 * Consumes up to entryVariable random mana from the main mana bar, using the caster's jump
 * information and the mana-consumed sound. exitAmount is the amount actually reported consumed.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "ConsumeRandomMana_Effect", menuName = "ScriptableObjects/Data/Effects/ConsumeRandomMana_Effect", order = 1)]
public class ConsumeRandomManaEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        var jumpInfo = stats.GenerateUnitJumpInformation(caster.ID, caster.IsUnitCharacter);
        string soundAmount = stats.audioController.manaConsumedSound;
        exitAmount = stats.MainManaBar.ConsumeRandomMana(entryVariable, jumpInfo, soundAmount);
        return exitAmount > 0;
    }
}
