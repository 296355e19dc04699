/*
 * Contract for assets that build the tween of a text-and-sprite popup.
 */
using DG.Tweening;
using UnityEngine;

public abstract class BaseCombatSpriteTextOptions : ScriptableObject
{
    public abstract Sequence PrepareSpriteTextOptions(CombatSpriteText textHolder, string text, Sprite sprite, int extra = 0);
}
