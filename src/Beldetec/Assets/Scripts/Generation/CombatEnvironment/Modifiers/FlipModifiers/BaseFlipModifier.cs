/*
 * Base for rules that decide whether CombatEnvironmentProp sets a renderer's flipX.
 */
using UnityEngine;

public abstract class BaseFlipModifier : ScriptableObject
{
     public abstract bool WillFlip(SpriteRenderer renderer);
}
