/*
 * Picks one targeted slot that has a unit, with equal odds, and damages only that unit. The amount
 * can first be multiplied by PreviousExitValue. Direct hits go through WillApplyDamage and
 * DidApplyDamage, while _indirect hits have no source and ignore shields.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Selects one random target from target array and deals damage to it.
/// If no target has a unit, it will deal no damage.
/// </summary>
[CreateAssetMenu(fileName = "DamageTargetRandom_new_Effect", menuName = "ScriptableObjects/Data/Effects/Damage Target Random", order = 1)]
public class DamageTargetRandomEffect : EffectSO
{
    [SerializeField] private bool _usePreviousExitValue;
    [SerializeField] private bool _ignoreShield;
    [SerializeField] private bool _indirect;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        if (_usePreviousExitValue)
        {
            entryVariable *= PreviousExitValue;
        }

        exitAmount = 0;

        // Holds every target that has a unit; IsAlive is not checked here.
        List<TargetSlotInfo> aliveTargets = new List<TargetSlotInfo>();
        foreach(var target in targets)
        {
            if(target.HasUnit)
            {
                aliveTargets.Add(target);
            }
        }

        // With no unit among the targets, the effect returns false with exitAmount 0.
        if(aliveTargets.Count <= 0)
        {
            return false;
        }

        // The integer overload excludes Count, so the index always lands in the list: three
        // candidates give 0, 1 or 2.
        int randomTargetIndex = Random.Range(0, aliveTargets.Count);
        var randomTarget = aliveTargets[randomTargetIndex];
        int slotID = areTargetSlots ? randomTarget.SlotID - randomTarget.Unit.SlotID : -1;
        int amount = entryVariable;
        if (_indirect)
        {
            exitAmount = randomTarget.Unit.Damage(amount, null, DeathType.Basic, slotID, addHealthMana: false, directDamage: false, ignoresShield: true);
        }
        else
        {
            amount = caster.WillApplyDamage(amount, randomTarget.Unit);
            exitAmount = randomTarget.Unit.Damage(amount, caster, DeathType.Basic, slotID, ignoresShield: _ignoreShield);
        }

        if (!_indirect && exitAmount > 0)
        {
            caster.DidApplyDamage(exitAmount);
        }

        return exitAmount > 0;
    }
}
