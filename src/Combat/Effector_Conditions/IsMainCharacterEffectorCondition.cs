/*
 * Passes when the effector's main-character flag equals _passIfTrue, so setting it to false
 * selects every character that is not the main one.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CheckMainCharacter_EC", menuName = "ScriptableObjects/Combat/Conditions/EffectorConditions/Is Main Character", order = 1)]
public class IsMainCharacterEffectorCondition : EffectorConditionSO
{
    [SerializeField] private bool _passIfTrue;

    public override bool MeetCondition(IEffectorChecks effector, object args)
    {
        return _passIfTrue == effector.IsMainCharacter;
    }
}
