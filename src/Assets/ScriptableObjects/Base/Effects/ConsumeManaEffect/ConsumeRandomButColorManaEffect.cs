/*
 * Consumes entryVariable random mana from the main mana bar, excluding every color in
 * _exceptionManas. It uses the caster's jump information and the mana-consumed sound. exitAmount
 * is the amount the bar reports, and zero means failure.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[CreateAssetMenu(fileName = "ConsumeRandomButColorMana_NEW_Effect", menuName = "ScriptableObjects/Data/Effects/Consume Random But Color Mana", order = 1)]
public class ConsumeRandomButColorManaEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        var jumpInfo = stats.GenerateUnitJumpInformation(caster.ID, caster.IsUnitCharacter);
        string soundAmount = stats.audioController.manaConsumedSound;
        exitAmount = stats.MainManaBar.ConsumeRandomManaButColors(entryVariable, _exceptionManas, jumpInfo, soundAmount);
        return exitAmount > 0;
    }
    [SerializeField] private ManaColorSO[] _exceptionManas;
}
