/*
 * Turns the caster itself into another unit. A character caster goes through the character
 * transformation with _characterTransformation, and an enemy caster goes through the enemy
 * transformation with _enemyTransformation. The serialized flags decide healing and health
 * handling. exitAmount always stays 0, so the returned success is the only outcome reported.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "CasterTransformation_Effect", menuName = "ScriptableObjects/Data/Effects/Caster Transformation", order = 1)]
public class CasterTransformationEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        if (caster.IsUnitCharacter)
        {
            return stats.TryTransformCharacter(caster.ID, _characterTransformation, _fullyHeal, _maintainMaxHealth, _currentToMaxHealth);
        }
        else
        {
            // Only the enemy path receives _maintainTimelineAbilities; the character path never
            // reads that flag.
            return stats.TryTransformEnemy(caster.ID, _enemyTransformation, _fullyHeal, _maintainTimelineAbilities, _maintainMaxHealth, _currentToMaxHealth);
        }
    }
    [SerializeField] private bool _maintainTimelineAbilities;
    [SerializeField] private bool _maintainMaxHealth;
    [SerializeField] private bool _currentToMaxHealth;
    [SerializeField] private EnemySO _enemyTransformation;
    [SerializeField] private CharacterSO _characterTransformation;
    [SerializeField] private bool _fullyHeal = true;
}
