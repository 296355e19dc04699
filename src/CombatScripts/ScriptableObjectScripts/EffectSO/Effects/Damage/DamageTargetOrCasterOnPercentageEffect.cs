/*
 * Rolls once per use to decide whether entryVariable damage goes to every targeted unit or back
 * onto the caster alone. The optional multiplication by PreviousExitValue happens before the roll.
 * Direct hits pass through WillApplyDamage and DidApplyDamage; _indirect hits use no source and
 * skip both.
 */
using UnityEngine;

/// <summary>
/// Select randomly between damaging targets or the caster, based on a defined percentage.
/// </summary>
[CreateAssetMenu(fileName = "DamageCasterOrTargetOn_newPercentage_Effect", menuName = "ScriptableObjects/Data/Effects/Damage Caster or Target on Percentage", order = 1)]
public class DamageTargetOrCasterOnPercentageEffect : EffectSO
{
    private const int _maxPercentage = 100;

    /// <summary>
    /// Chance out of 100 that the targets are hit rather than the caster.
    /// </summary>
    [SerializeField][Range(0, 100)] private int percentage = 100;
    [SerializeField] private DeathType _deathType = DeathType.Basic;
    [SerializeField] private bool _usePreviousExitValue;
    [SerializeField] private bool _ignoreShield;
    [SerializeField] private bool _indirect;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        // Applied before the roll, so both branches use the multiplied amount; a PreviousExitValue
        // of 0 makes the amount 0.
        if (_usePreviousExitValue)
        {
            entryVariable *= PreviousExitValue;
        }

        exitAmount = 0;

        // Integer Random.Range excludes the upper bound and gives 0 to 99. So percentage 100
        // always hits the targets, 0 always hits the caster, and 30 picks the targets for rolls 0
        // to 29.
        if(Random.Range(0, _maxPercentage) < percentage)
        {
            foreach (var target in targets)
            {
                if (target.HasUnit)
                {
                    int slotID = areTargetSlots ? target.SlotID - target.Unit.SlotID : -1;
                    int amount = entryVariable;
                    if (_indirect)
                    {
                        exitAmount += target.Unit.Damage(amount, null, _deathType, slotID, addHealthMana: false, directDamage: false, ignoresShield: true);
                    }
                    else
                    {
                        amount = caster.WillApplyDamage(amount, target.Unit);
                        exitAmount += target.Unit.Damage(amount, caster, _deathType, slotID, ignoresShield: _ignoreShield);
                    }

                }
            }
        }
        else
        {
            // The caster branch passes slot offset -1. When direct, it names the caster as both
            // the source and the receiver of its own WillApplyDamage.
            int amount = entryVariable;
            if (_indirect)
            {
                exitAmount += caster.Damage(amount, null, _deathType, -1, addHealthMana: false, directDamage: false, ignoresShield: true);
            }
            else
            {
                amount = caster.WillApplyDamage(amount, caster);
                exitAmount += caster.Damage(amount, caster, _deathType, -1, ignoresShield: _ignoreShield);
            }
        }

        if (!_indirect && exitAmount > 0)
        {
            caster.DidApplyDamage(exitAmount);
        }

        return exitAmount > 0;
    }
}
