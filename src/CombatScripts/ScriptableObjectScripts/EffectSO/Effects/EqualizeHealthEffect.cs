/*
 * Lowers every living targeted unit to the lowest current health among them. The first pass finds
 * that minimum; the second sets each higher unit to it through SetHealthTo.
 */
using UnityEngine;

/// <summary>
/// Target's share the same amount of health. The lowest from them.
/// </summary>
[CreateAssetMenu(fileName = "EqualizeHealth_Effect", menuName = "ScriptableObjects/Data/Effects/EqualizeHealth_Effect", order = 1)]
public class EqualizeHealthEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        // 0 doubles as the not-yet-found marker until the first living unit is seen.
        int minimalHealth = 0;
        for(int i=0; i<targets.Length; i++)
        {
            if(targets[i].HasUnit && targets[i].Unit.IsAlive)
            {
                if(minimalHealth == 0)
                {
                    minimalHealth = targets[i].Unit.CurrentHealth;
                }
                else if (minimalHealth > targets[i].Unit.CurrentHealth)
                { 
                    minimalHealth = targets[i].Unit.CurrentHealth;
                }
            }
        }

        // With no living unit, the minimum stays at 0 and the effect reports failure.
        if(minimalHealth <= 0)
        {
            return false;
        }

        for (int i = 0; i < targets.Length; i++)
        {
            // Units already at the minimum are skipped. Example: healths 7, 4, 10 set the 7 and
            // the 10 to 4, giving exitAmount 2.
            if(targets[i].HasUnit && targets[i].Unit.IsAlive && minimalHealth < targets[i].Unit.CurrentHealth)
            {
                if(targets[i].Unit.SetHealthTo(minimalHealth))
                {
                    exitAmount++;
                }
            }
        }

        return exitAmount > 0;
    }
}
