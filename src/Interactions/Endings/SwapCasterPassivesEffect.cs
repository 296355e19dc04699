/*
 * An effect asset that passes the inspector-assigned passive list to the caster's
 * SwapWithExternalPassives and returns that call's result as the effect's success. It never
 * produces an exit amount.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CasterPassivesSwap_NEW_Effect", menuName = "ScriptableObjects/Data/Effects/Swap Caster Passives", order = 1)]
public class SwapCasterPassivesEffect : EffectSO
{
    #region Inspector Parameters
    [Header("Passives To Swap Data")]
    [SerializeField] private BasePassiveAbilitySO[] _passivesToSwap;
    #endregion
    #region EffectSO Implementation
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        return caster.SwapWithExternalPassives(_passivesToSwap);
    }
    #endregion
}
