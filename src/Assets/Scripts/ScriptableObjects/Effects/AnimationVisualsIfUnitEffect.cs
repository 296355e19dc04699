/*
 * Queues one of two ability animations for the caster. If any target slot holds a unit, it uses
 * the unit visuals and targetting; otherwise it uses the no-unit pair, so an animation is queued
 * in both cases.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Animation_Unit_new_Effect", menuName = "ScriptableObjects/Data/Effects/Animation If Unit", order = 1)]
public class AnimationVisualsIfUnitEffect : EffectSO
{
    [Header("Visual")]
    [SerializeField]
    private AttackVisualsSO _visuals;
    [SerializeField]
    private BaseCombatTargettingSO _animationTarget;
    [SerializeField]
    private AttackVisualsSO _noUnitVisuals;
    [SerializeField]
    private BaseCombatTargettingSO _noUnitAnimationTarget;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        bool hasUnit = false;
        // The scan stops at the first occupied slot, because one unit is enough to choose the unit
        // animation.
        foreach (var slot in targets)
        {
            if (slot.HasUnit)
            {
                hasUnit = true;
                break;
            }
        }

        if (hasUnit)
        {
            CombatManager.Instance.AddUIAction(new PlayAbilityAnimationAction(_visuals, _animationTarget, caster));
        }
        else
        {
            CombatManager.Instance.AddUIAction(new PlayAbilityAnimationAction(_noUnitVisuals, _noUnitAnimationTarget, caster));
        }

        exitAmount = 0;

        // The result only reports whether a unit was found. An empty or unoccupied target set
        // returns false even though the fallback animation was still queued.
        return hasUnit;
    }
}
