using System.Collections;
using Tools;
using UnityEngine;

/// <summary>
/// Starts the turn of the unit held in the given turn info, passing its ability slot, then yields
/// for one frame.
/// </summary>
public class StartTurnAction : CombatAction
{
    private TurnInfo _turnInformation;

    public StartTurnAction(TurnInfo turnInformation)
    {
        _turnInformation = turnInformation;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        _turnInformation.turnUnit.StartTurn(_turnInformation.abilitySlot);
        yield return null;
    }
}
