/*
 * Consumes entryVariable random mana from the main mana bar while excluding the caster's current
 * health color. It wraps that single color in an array because the bar's method takes a list of
 * excluded colors. exitAmount is the amount reported.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "ConsumeRandomButCasterHealthMana_Effect", menuName = "ScriptableObjects/Data/Effects/Consume Random But Caster Health Mana", order = 1)]
public class ConsumeRandomButCasterHealthManaEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        var jumpInfo = stats.GenerateUnitJumpInformation(caster.ID, caster.IsUnitCharacter);
        string soundAmount = stats.audioController.manaConsumedSound;
        ManaColorSO[] manaOrder = { caster.HealthColor };
        exitAmount = stats.MainManaBar.ConsumeRandomManaButColors(entryVariable, manaOrder, jumpInfo, soundAmount);
        return exitAmount > 0;
    }
}
