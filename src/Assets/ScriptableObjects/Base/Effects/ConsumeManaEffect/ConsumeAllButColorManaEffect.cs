/*
 * Consumes all mana in the main mana bar except the public exceptionMana color. The consumption
 * carries the caster's jump information and the mana-consumed sound. exitAmount is the amount the
 * bar reports, and success needs it above zero.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "ConsumeAllButColorMana_NEW_Effect", menuName = "ScriptableObjects/Data/Effects/ConsumeAllButColorMana_Effect", order = 1)]
public class ConsumeAllButColorManaEffect : EffectSO
{
    public ManaColorSO exceptionMana;
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        var jumpInfo = stats.GenerateUnitJumpInformation(caster.ID, caster.IsUnitCharacter);
        string soundAmount = stats.audioController.manaConsumedSound;
        exitAmount = stats.MainManaBar.ConsumeAllManaButColor(exceptionMana, jumpInfo, soundAmount);
        return exitAmount > 0;
    }
}
