/*
 * Deals each occupied target an independent random amount between PreviousExitValue and
 * entryVariable inclusive, and sums the damage reported back into the exit amount.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_EffectData", menuName = "ScriptableObjects/Data/Effects/RandomDamageBetweenPreviousAndEntryEffect", order = 1)]
public class RandomDamageBetweenPreviousAndEntryEffect : EffectSO
{
    [SerializeField] private DeathType _deathType = DeathType.Basic;
    [SerializeField] private bool _ignoreShield = false;
    [SerializeField] private bool _indirect = false;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        foreach (var info in targets)
        {
            if (info.HasUnit)
            {
                // Calculate the relative slot position based on whether it is an enemy or character
                int relativeSlotPosition = areTargetSlots ? info.SlotID - info.Unit.SlotID : -1;

                // The amount is rolled per target, so two targets may take different amounts;
                // previous 2 and entry 4 gives 2, 3 or 4 for each one.
                int currAmount = Random.Range(PreviousExitValue, entryVariable + 1);
                // Indirect damage passes no source unit, and it bypasses both the caster's
                // WillApplyDamage adjustment and the DidApplyDamage call below.
                if (_indirect)
                {
                    exitAmount += info.Unit.Damage(currAmount, null, _deathType, relativeSlotPosition, false, false, true, DamageType.None);
                    continue;
                }

                // The caster may alter the rolled amount for this specific target before it is
                // applied.
                currAmount = caster.WillApplyDamage(currAmount, info.Unit);
                exitAmount += info.Unit.Damage(currAmount, caster, _deathType, relativeSlotPosition, true, true, _ignoreShield, DamageType.None);
            }
        }

        if (!_indirect && exitAmount > 0)
        {
            // Called once with the summed total after all targets, not once per target.
            caster.DidApplyDamage(exitAmount);
        }
        
        return exitAmount > 0;
    }
}
