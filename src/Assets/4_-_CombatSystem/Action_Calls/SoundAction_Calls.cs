using System.Collections;
using UnityEngine;

/// <summary>
/// An action meant for what happens when a parameter for combat music should change
/// </summary>
public class SetMusicParameterUIAction : CombatAction
{
    MusicParameter _parameter;
    int _enemyID;
    bool _addition;

    public SetMusicParameterUIAction(MusicParameter parameter, int enemyID, bool addition)
    {
        _parameter = parameter;
        _enemyID = enemyID;
        _addition = addition;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // The addition flag and the enemy id go straight to the audio controller, and the action
        // ends in the same frame.
        stats.audioController.TrySetCombatParameterID(_parameter, _enemyID, _addition);
        yield break;
    }
}

/// <summary>
/// An action meant for what happens when a character or enemy should visually play an animation
/// </summary>
public class SetUnitAnimationParameterUIAction : CombatAction
{
    private int _id;
    private bool _isCharacter;
    private string _parameterName;
    private bool _parameterValue;

    public SetUnitAnimationParameterUIAction(int id, bool isCharacter, string parameterName, bool parameterValue)
    {
        _id = id;
        _isCharacter = isCharacter;
        _parameterName = parameterName;
        _parameterValue = parameterValue;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // The flag decides which side's units the id is matched against, so the same id can mean a
        // character or an enemy.
        if (_isCharacter)
            stats.combatUI.TrySetCharacterAnimatorParameter(_id, _parameterName, _parameterValue);
        else
            stats.combatUI.TrySetEnemyAnimatorParameter(_id, _parameterName, _parameterValue);

        yield break;
    }
}
