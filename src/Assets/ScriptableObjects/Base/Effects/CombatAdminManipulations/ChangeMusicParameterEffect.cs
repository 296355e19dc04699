/*
 * Queues a UI action that sets _parameter for the music, keyed by an index derived from the
 * caster. _addition is passed along unchanged. The effect always returns true with exitAmount 0.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_MusicParameter_Effect", menuName = "ScriptableObjects/Data/Effects/Change Music Parameter", order = 1)]
public class ChangeMusicParameterEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        int unittypeIndex = caster.ID;
        if (caster.IsUnitCharacter)
        {
            // Characters map to negative indices, so ID 0 becomes -1 and ID 2 becomes -3. Enemies
            // keep their ID unchanged.
            unittypeIndex = -(unittypeIndex + 1);
        }
        CombatManager.Instance.AddUIAction(new SetMusicParameterUIAction(_parameter, unittypeIndex, _addition));
        return true;
    }
    [SerializeField] private MusicParameter _parameter;
    [SerializeField] private bool _addition = true;
}
