/*
 * Swaps the caster's health color between two configured colors and reports an exit amount of 1
 * only when the change succeeds.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "ChangeCasterHealthColorBetweenColors_new_Effect", menuName = "ScriptableObjects/Data/Effects/Change Caster Health Color Between Colors", order = 1)]
public class ChangeCasterHealthColorBetweenColorsEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        // Any color other than _color1, including a third one, yields _color1.
        ManaColorSO color = caster.HealthColor == _color1 ? _color2 : _color1;
        bool result = caster.ChangeHealthColor(color);
        if (result)
        {
            exitAmount += 1;
        }
        return result;
    }
    
    [SerializeField] private ManaColorSO _color1;
    [SerializeField] private ManaColorSO _color2;
}
