/*
 * Assets implementing this set up combat text and return its animation.
 */
using DG.Tweening;
using UnityEngine;

public abstract class BaseCombatTextOptions : ScriptableObject
{
    
    public abstract Sequence PrepareTextOptions(CombatText textHolder, string text, int extra = 0);

}
