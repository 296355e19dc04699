/*
 * Consumes up to entryVariable mana of the public mana color from the main mana bar, using the
 * caster's jump information and the mana-consumed sound. exitAmount is the amount the bar reports.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "ConsumeColorMana_Effect", menuName = "ScriptableObjects/Data/Effects/ConsumeColorMana_Effect", order = 1)]
public class ConsumeColorManaEffect : EffectSO
{
    public ManaColorSO mana;
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        var jumpInfo = stats.GenerateUnitJumpInformation(caster.ID, caster.IsUnitCharacter);
        string soundAmount = stats.audioController.manaConsumedSound;
        exitAmount = stats.MainManaBar.ConsumeAmountMana(mana, entryVariable, jumpInfo, soundAmount);
        return exitAmount > 0;
    }

}
