/*
 * Drains stored overflow mana, either all of it or an amount given by entryVariable. The amount
 * the overflow store returns becomes both the exit amount and the basis for success.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "RemoveOverflowMana_Effect", menuName = "ScriptableObjects/Data/Effects/Remove Overflow Mana", order = 1)]
public class RemoveOverflowManaEffect : EffectSO
{
    /// <summary>
    /// When set, entryVariable is ignored.
    /// </summary>
    [SerializeField] private bool _fullyDeplete;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        if (_fullyDeplete)
        {
            exitAmount = stats.overflowMana.DepleteAllStoredMana();
        }
        else
        {
            exitAmount = stats.overflowMana.DepleteStoredMana(entryVariable);
        }
        

        return exitAmount > 0;
    }
}
