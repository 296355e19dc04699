/*
 * Consumes all mana of one color, chosen at random without replacement from _consumeMana, settling
 * on the first color that actually yields mana. Each attempt uses the caster's jump information
 * and the mana-consumed sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;


[CreateAssetMenu(fileName = "ConsumeAllFromOneRandomColor_NEW_Effect", menuName = "ScriptableObjects/Data/Effects/Consume All From One Random Color", order = 1)]
public class ConsumeAllFromOneRandomColorManaEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        var jumpInfo = stats.GenerateUnitJumpInformation(caster.ID, caster.IsUnitCharacter);
        List<ManaColorSO> manaList = new List<ManaColorSO>(_consumeMana);
        string soundAmount = stats.audioController.manaConsumedSound;
        // The loop stops once a consumption returns a nonzero amount or the list runs out.
        // Example: with two colors where the first one picked has no mana, that pick gives 0 and
        // the other color is tried next. An empty list returns false.
        while (exitAmount == 0 && manaList.Count > 0)
        {
            var randomIndex = Random.Range(0, manaList.Count);
            var randomMana = manaList[randomIndex];
            manaList.RemoveAt(randomIndex);
            exitAmount = stats.MainManaBar.ConsumeAllManaColor(randomMana, jumpInfo, soundAmount);
        }
        return exitAmount > 0;
    }
    [SerializeField] private ManaColorSO[] _consumeMana;
}
