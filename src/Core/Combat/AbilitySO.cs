/*
 * Holds the designer-authored data for one ability asset: its icon, name, description, priority,
 * visuals and animation target, plus the intent and effect entries it carries.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_AbilityData", menuName = "ScriptableObjects/Data/Ability", order = 1)]
public class AbilitySO : ScriptableObject
{
    public Sprite abilitySprite;
    public string abilityName;
    [TextArea] public string description;

    public PrioritySO priority;

    [Header("Visual")]
    public AttackVisualsSO visuals;
    public BaseCombatTargettingSO animationTarget;

    [Header("Intents")]
    public IntentTargetInfo[] intents;

    [Header("Effects")]
    public EffectInfo[] effects;
}
