/*
 * Builds the minimap character's travel animation as one DOTween sequence.
 */
using UnityEngine;
using DG.Tweening;

public class MiniMapCharacter : MonoBehaviour
{
    [SerializeField] private RectTransform _rectTransform;
    [SerializeField] private RectTransform _modelRectTransform;

    public RectTransform RectTransform => _rectTransform;
    
    /// <summary>
    /// The outer rect follows a Catmull-Rom path through the waypoints. The inner model is joined
    /// to run in parallel and makes seven hops of jump power 10, ending at its local origin. Both
    /// tweens are linear and last totalTime.
    /// </summary>
    public Sequence CreateCharacterMoveSequence(Vector3[] wayPoints, float totalTime)
    {
        var seq = DOTween.Sequence();
        var charTween = _rectTransform.DOLocalPath(wayPoints, totalTime, PathType.CatmullRom).SetEase(Ease.Linear);
        
        var bounceTween = _modelRectTransform.DOLocalJump(Vector3.zero, 10, 7, totalTime).SetEase(Ease.Linear);

        seq.Append(charTween);
        seq.Join(bounceTween);

        return seq;
    }
}
