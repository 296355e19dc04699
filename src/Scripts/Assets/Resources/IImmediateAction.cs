/*
 * Action applied at once to a CombatStats object, where IFakeImmediateAction targets a UI handler
 * instead.
 */
using UnityEngine;

public interface IImmediateAction
{
    void Execute(CombatStats stats);
}
