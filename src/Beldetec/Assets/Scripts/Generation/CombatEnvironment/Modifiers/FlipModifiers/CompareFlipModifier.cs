/*
 * Flips when the renderer's world x, or y if compareX is false, is strictly above toCompare; with
 * toCompare 0, x 2 flips and x 0 does not.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Compare_FlipM", menuName = "ScriptableObjects/Generation/CombatEnvironment/Modifiers/CompareFlip", order = 1)]
public class CompareFlipModifier : BaseFlipModifier
{
    public bool compareX = true; // x or y
    public float toCompare;

    public override bool WillFlip(SpriteRenderer renderer)
    {
        float value = compareX ? renderer.transform.position.x : renderer.transform.position.y;

        return value > toCompare;
    }
}
