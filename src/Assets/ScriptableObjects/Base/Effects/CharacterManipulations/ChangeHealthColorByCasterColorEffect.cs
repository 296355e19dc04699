/*
 * Sets each occupied target's health color to the caster's current health color. exitAmount counts
 * the targets whose change succeeded, and the effect succeeds when at least one changed.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "ChangeHealthColorByCasterColor_Effect", menuName = "ScriptableObjects/Data/Effects/ChangeHealthColorByCasterColor_Effect", order = 1)]
public class ChangeHealthColorByCasterColorEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        for (int i = 0; i < targets.Length; i++)
        {
            if (targets[i].HasUnit && targets[i].Unit.ChangeHealthColor(caster.HealthColor))
            {
                exitAmount += 1;
            }
        }
        return exitAmount > 0;
    }
}
