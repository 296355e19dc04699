/*
 * Records a special scene on the combat stats and, only when configured to, triggers premature
 * finalization. The exit amount is always 0 and the effect always succeeds.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "SpecialSceneEnding_new_Effect", menuName = "ScriptableObjects/Data/Effects/Special Scene Ending", order = 1)]
public class SpecialSceneEndingSetUpEffect : EffectSO
{
    [SerializeField] private bool _shouldCombatEnd = false;
    [SerializeField] private SpecialSceneType _specialScene;
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        // The scene is stored first, even when combat does not end here.
        stats.SetSpecialScene(_specialScene);
        if (_shouldCombatEnd)
        {
            stats.TriggerPrematureFinalization();
        }
        
        
        exitAmount = 0;

        return true;
    }
}
