// Condition of an EffectInfo: whether the effect runs, judged from the effects before it in the list (by default: did the previous one succeed).
using UnityEngine;

[CreateAssetMenu(fileName = "PreviousEffect_Condition", menuName = "ScriptableObjects/Combat/Conditions/EffectConditions/Previous Effect", order = 1)]
public class EffectConditionSO : ScriptableObject
{
    [Header("Previous Effect Data")]
    [SerializeField] private bool _wasSuccessful = true;
    [SerializeField][Min(1)] private int _previousAmount = 1;

    public virtual bool MeetCondition(EffectInfo[] effects, int currentIndex)
    {
        int previousIndex = currentIndex - _previousAmount;

        //No previous effect to compare with
        if (effects == null || previousIndex < 0 || previousIndex >= effects.Length)
            return false;

        return effects[previousIndex].EffectSuccess == _wasSuccessful;
    }
}
