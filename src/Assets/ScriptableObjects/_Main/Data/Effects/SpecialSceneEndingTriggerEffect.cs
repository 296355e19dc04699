/*
 * Records a special scene and then finalizes combat unconditionally, in that order. Unlike the
 * set-up variant, no flag can skip the ending, and the exit amount is always 0.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpecialSceneEndingTrigger_new_Effect", menuName = "ScriptableObjects/Data/Effects/Special Scene Ending", order = 1)]
public class SpecialSceneEndingTriggerEffect : EffectSO
{
    [SerializeField] private SpecialSceneType _specialScene;
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        stats.SetSpecialScene(_specialScene);
        stats.FinalizeCombat();
        
        
        exitAmount = 0;

        return true;
    }
}
