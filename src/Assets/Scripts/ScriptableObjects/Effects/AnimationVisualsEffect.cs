/*
 * Queues a UI action that plays the configured visuals on the configured animation target for the
 * caster. It ignores the passed targets and entryVariable, and it always returns true with
 * exitAmount 0.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Animation_new_Effect", menuName = "ScriptableObjects/Data/Effects/Animation", order = 1)]
public class AnimationVisualsEffect : EffectSO
{
    [Header("Visual")]
    [SerializeField]
    private AttackVisualsSO _visuals;
    [SerializeField]
    private BaseCombatTargettingSO _animationTarget;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        CombatManager.Instance.AddUIAction(new PlayAbilityAnimationAction(_visuals, _animationTarget, caster));
        exitAmount = 0;

        return true;
    }
}
