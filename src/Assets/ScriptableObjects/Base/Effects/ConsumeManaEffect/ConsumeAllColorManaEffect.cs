/*
 * Consumes all mana of the serialized _consumeMana color from the main mana bar, using the
 * caster's jump information and the mana-consumed sound. exitAmount is the amount the bar reports,
 * and zero means failure.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "ConsumeAllColorMana_NEW_Effect", menuName = "ScriptableObjects/Data/Effects/Consume All Color Mana", order = 1)]
public class ConsumeAllColorManaEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        var jumpInfo = stats.GenerateUnitJumpInformation(caster.ID, caster.IsUnitCharacter);
        string soundAmount = stats.audioController.manaConsumedSound;
        exitAmount = stats.MainManaBar.ConsumeAllManaColor(_consumeMana, jumpInfo, soundAmount);
        return exitAmount > 0;
    }
    [SerializeField] private ManaColorSO _consumeMana;
}
