// How a status or field effect pop-up (its icon and text) moves: it jumps once, as the damage text does.
using DG.Tweening;
using UnityEngine;

[CreateAssetMenu(fileName = "new_Status_TxtOpt", menuName = "ScriptableObjects/Combat/TextOptions/Status", order = 1)]
public class StatusTextOptions : BaseCombatSpriteTextOptions
{
    [Header("Move Data")]
    [SerializeField] private float _jumpForce = 1;
    [SerializeField] private float _jumpTime = .5f;

    public override Sequence PrepareSpriteTextOptions(CombatSpriteText textHolder, string text, Sprite sprite, int extra = 0)
    {
        textHolder.Text.text = text;
        textHolder.Renderer.sprite = sprite;

        var trans = textHolder.transform;
        Sequence sequence = DOTween.Sequence();
        sequence.Append(trans.DOLocalJump(trans.localPosition, _jumpForce * textHolder.Scale, 1, _jumpTime).SetEase(Ease.Linear));
        return sequence;
    }
}
