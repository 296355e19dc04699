/*
 * Consumes all mana of the caster's current health color from the main mana bar, using the
 * caster's jump information and the mana-consumed sound. exitAmount is the reported amount, so no
 * mana of that color means false.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "ConsumeAllCasterHealthMana_Effect", menuName = "ScriptableObjects/Data/Effects/Consume All Caster Health Mana", order = 1)]
public class ConsumeAllCasterHealthManaEffect  : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        var jumpInfo = stats.GenerateUnitJumpInformation(caster.ID, caster.IsUnitCharacter);
        string soundAmount = stats.audioController.manaConsumedSound;
        exitAmount = stats.MainManaBar.ConsumeAllManaColor(caster.HealthColor, jumpInfo, soundAmount);
        return exitAmount > 0;
    }
}
