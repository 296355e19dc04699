/*
 * Queues a UI action on the combat manager carrying the inspector-chosen UnlockableID, so the
 * unlock is handled through the UI action queue and not inside this call. The effect always
 * returns success with a zero exit amount.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UnlockAchievement_new_Effect", menuName = "ScriptableObjects/Data/Effects/Unlock Achievement", order = 1)]
public class TryUnlockAchievementEffect : EffectSO
{
    #region Inspector Parameters
    [SerializeField] private UnlockableID _unlockID = UnlockableID.None;
    #endregion
    #region EffectSO Implementation
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount) 
    {
        CombatManager.Instance.AddUIAction(new UnlockAchievementEffectUIAction(_unlockID));
        exitAmount = 0;

        return true;
    }
    #endregion
}
