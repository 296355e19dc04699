/*
 * One callback, OnAnimationInterrupt, for implementers to react to an interrupted animation.
 */
using UnityEngine;

public interface ICombatAnimationHandlerUtils
{
    void OnAnimationInterrupt();
}
