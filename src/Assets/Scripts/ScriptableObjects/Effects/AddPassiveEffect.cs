/*
 * Adds the one configured passive to the unit in each occupied target slot. exitAmount counts the
 * units whose AddPassiveAbility returned true, and the effect succeeds only if at least one did.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AddPassive_NEW_Effect", menuName = "ScriptableObjects/Data/Effects/Add Passive", order = 1)]
public class AddPassiveEffect : EffectSO
{
    [Header("Passives To Swap Data")]
    [SerializeField]
    private BasePassiveAbilitySO _passiveToAdd;

    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;

        foreach (var item in targets)
        {
            if (item.HasUnit && item.Unit.AddPassiveAbility(_passiveToAdd))
            {
                exitAmount++;
            }
        }

        return exitAmount > 0;
    }
}
