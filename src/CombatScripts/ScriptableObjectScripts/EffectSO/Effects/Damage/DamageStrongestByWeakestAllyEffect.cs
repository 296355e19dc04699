/*
 * Finds the living targets with the highest current health and hits each of them for the lowest
 * current health among all living targets. One pass tracks both values, and all targets tied for
 * highest are damaged. With _indirect, the hit has no caster source and skips WillApplyDamage and
 * DidApplyDamage. Otherwise it is scaled by WillApplyDamage, and the total goes to DidApplyDamage.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Deals damage to all targets with the most amount of health, equal to the lower health value found between them. 
/// </summary>
[CreateAssetMenu(fileName = "DamageStByWeak_new_Effect", menuName = "ScriptableObjects/Data/Effects/Damage Strongest By Weakest Ally", order = 1)]
public class DamageStrongestByWeakestAllyEffect : EffectSO
{
    [SerializeField] private DeathType _deathType = DeathType.Basic;
    [SerializeField] private bool _ignoreShield;
    [SerializeField] private bool _indirect;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        int lowerHealthValue = -1;
        List<TargetSlotInfo> highestHealthy = new List<TargetSlotInfo>();

        // -1 marks that no living target has been seen yet. Example: healths 5, 9, 3, 9 give the
        // highest list [9, 9] and a lowest value of 3, so both 9s take 3.
        int cachedHealth = -1;
        foreach(var target in targets)
        {
            if(target.HasUnit && target.Unit.IsAlive)
            {
                if(cachedHealth < 0)
                {
                    highestHealthy.Add(target);
                    cachedHealth = target.Unit.CurrentHealth;
                    lowerHealthValue = cachedHealth;
                }
                else if(target.Unit.CurrentHealth > cachedHealth)
                {
                    //cleanup, and add
                    highestHealthy.Clear();
                    highestHealthy.Add(target);
                    cachedHealth = target.Unit.CurrentHealth;
                }
                else if(target.Unit.CurrentHealth == cachedHealth)
                {
                    highestHealthy.Add(target);
                }
                else if (target.Unit.CurrentHealth < lowerHealthValue)
                {
                    lowerHealthValue = target.Unit.CurrentHealth;
                }
            }
        }

        foreach(var strongestTarget in highestHealthy)
        {
            int slotID = areTargetSlots ? strongestTarget.SlotID - strongestTarget.Unit.SlotID : -1;
            // With a single living target, that target is hit for its own current health.
            int amount = lowerHealthValue;
            if (_indirect)
            {
                // Indirect hits ignore shields whatever _ignoreShield says, and they add no health
                // mana.
                exitAmount += strongestTarget.Unit.Damage(amount, null, _deathType, slotID, addHealthMana: false, directDamage: false, ignoresShield: true);
            }
            else
            {
                amount = caster.WillApplyDamage(amount, strongestTarget.Unit);
                exitAmount += strongestTarget.Unit.Damage(amount, caster, _deathType, slotID, ignoresShield: _ignoreShield);
            }
        }

        if (!_indirect && exitAmount > 0)
        {
            caster.DidApplyDamage(exitAmount);
        }
        return exitAmount > 0;
    }
}
