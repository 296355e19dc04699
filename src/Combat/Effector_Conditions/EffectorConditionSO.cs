// Base of the conditions that an item or passive checks against its effector (the unit) and the notification's args before it performs.
using UnityEngine;

public abstract class EffectorConditionSO : ScriptableObject
{
    public abstract bool MeetCondition(IEffectorChecks effector, object args);
}
