using System.Collections;
using UnityEngine;

/// <summary>
/// An action meant for what happens when a battle should change to a new environment - this new environment can be seen in the combat scene when environment is interactive
/// </summary>
public class SetAlternativeEnvironment : IImmediateAction
{
    CombatEnvironmentParameter _parameter;

    public SetAlternativeEnvironment(CombatEnvironmentParameter parameter)
    {
        _parameter = parameter;
    }

    public void Execute(CombatStats stats)
    {
        // The enum value is cast to int and used as the trigger id, the same path
        // TriggerInteractiveEnvironmentUIAction takes. Enum values must line up with the
        // environment's trigger ids.
        stats.combatEnvironment.TriggerInteractiveEnvironment(stats.audioController, (int)_parameter);
    }
}

/// <summary>
/// An action meant for what happens when new effect should show in an interactive combat environment
/// </summary>
public class TriggerInteractiveEnvironmentUIAction : CombatAction
{
    int _triggerID;

    public TriggerInteractiveEnvironmentUIAction(int triggerID)
    {
        _triggerID = triggerID;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        stats.combatEnvironment.TriggerInteractiveEnvironment(stats.audioController, _triggerID);
        // Unlike SetAlternativeEnvironment, which runs as an immediate action, this queued action
        // waits one frame after triggering.
        yield return null;
    }
}
