/*
 * Flips with a chance of flipChance in 10: Range(0, 10) yields 0 to 9, so flipChance 3 flips on 0,
 * 1 or 2, and 10 always flips.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Percentage_FlipM", menuName = "ScriptableObjects/Generation/CombatEnvironment/Modifiers/PercentageFlip", order = 1)]
public class PercentageFlipModifier : BaseFlipModifier
{
    [Range(0, 10)]
    public int flipChance;
    private const int _maxChance = 10;

    public override bool WillFlip(SpriteRenderer renderer)
    {
        int rand = UnityEngine.Random.Range(0, _maxChance);

        return rand < flipChance;
    }
}
