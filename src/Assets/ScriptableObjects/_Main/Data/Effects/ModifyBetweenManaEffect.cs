/*
 * Passes the two configured mana colors to the main mana bar's ModifyBetweenMana, uses its
 * returned count as the exit amount, and succeeds only when that count is above zero.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ModifyBetweenMana_new_Effect", menuName = "ScriptableObjects/Data/Effects/Modify Between Mana", order = 1)]
public class ModifyBetweenManaEffect : EffectSO
{
    [SerializeField] private ManaColorSO color1;
    [SerializeField] private ManaColorSO color2;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = stats.MainManaBar.ModifyBetweenMana(color1, color2);

        return exitAmount > 0;
    }
}
