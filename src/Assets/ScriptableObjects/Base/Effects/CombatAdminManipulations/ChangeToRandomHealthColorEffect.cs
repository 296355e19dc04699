/*
 * Gives each occupied target a random health color from _healthColors that differs from the
 * caster's current color. exitAmount counts the targets whose change succeeded, and the effect
 * succeeds when at least one did.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu(fileName = "ChangeToRandomHealthColor_new_Effect", menuName = "ScriptableObjects/Data/Effects/Change To Random Health Color", order = 1)]
public class ChangeToRandomHealthColorEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        foreach (var targetInfo in targets)
        {
            if (targetInfo.HasUnit)
            {

                bool success = false;
                bool hasChosen = false;
                // A fresh copy for every target lets colors be drawn without replacement, while
                // each target's drawing starts again from the full list.
                List<ManaColorSO> manaColors = new List<ManaColorSO>(_healthColors);
                while (!hasChosen && manaColors.Count > 0)
                {
                    int randomIndex = UnityEngine.Random.Range(0, manaColors.Count);
                    var randomHealthColor = manaColors[randomIndex];
                    manaColors.RemoveAt(randomIndex);
                    // A color equal to the caster's color, not the target's, is discarded and
                    // drawing continues. If every color matches, the list empties, the loop ends,
                    // and the target stays unchanged and uncounted.
                    if (randomHealthColor != caster.HealthColor)
                    {
                        // Only the first differing color is tried; a failed change is not retried
                        // with another color.
                        success = targetInfo.Unit.ChangeHealthColor(randomHealthColor);
                        hasChosen = true;
                    }
                }
                if (success)
                {
                    exitAmount += 1;
                }
            }
        }
        return exitAmount > 0;
    }
    [SerializeField] private ManaColorSO[] _healthColors;
}
