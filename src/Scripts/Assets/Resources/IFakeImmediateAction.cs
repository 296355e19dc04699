/*
 * Contract for an action that runs at once against a CombatUIGymActionHandler.
 */
using UnityEngine;

public interface IFakeImmediateAction
{
    void Execute(CombatUIGymActionHandler stuff);
}
