/*
 * Transforms the caster into one option picked at random from _possibleTransformations. The
 * inspector flags are forwarded to stats. Characters use each option's character transformation
 * and enemies its enemy transformation. The stats call's result is returned, and exitAmount stays
 * 0.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "new_CRT_Effect",
    menuName = "ScriptableObjects/Data/Effects/Caster Random Transformation", order = 1)]
public class CasterRandomTransformationEffect : EffectSO
{
    [SerializeField] private bool _fullyHeal = true;
    [SerializeField] private bool _maintainTimelineAbilities;
    [SerializeField] private bool _maintainMaxHealth;
    [SerializeField] private bool _currentToMaxHealth;
    [SerializeField] private TransformOption[] _possibleTransformations;
    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        if (_possibleTransformations == null || _possibleTransformations.Length == 0)
        {
            return false;
        }

        bool result;
        // The upper bound is exclusive, so with 3 options the index is 0, 1 or 2.
        int index = Random.Range(0, _possibleTransformations.Length);
        // _maintainTimelineAbilities is passed only on the enemy path; the character call does not
        // receive it.
        if (caster.IsUnitCharacter) 
            result = stats.TryTransformCharacter(caster.ID, _possibleTransformations[index].characterTransformation, _fullyHeal, _maintainMaxHealth, _currentToMaxHealth);
        else
            result = stats.TryTransformEnemy(caster.ID, _possibleTransformations[index].enemyTransformation, _fullyHeal, _maintainTimelineAbilities, _maintainMaxHealth, _currentToMaxHealth);

        return result;
    }

}
