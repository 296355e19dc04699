/*
 * Builds the attack-text animation: sets the holder's text and color gradient, collapses it to
 * zero scale, then chains two rise-and-grow stages and a final shrink to nothing. Distances and
 * scales are multiplied by the holder's Scale.
 */
using DG.Tweening;
using UnityEngine;
[CreateAssetMenu(fileName = "new_Attack_TxtOpt", menuName = "ScriptableObjects/Combat/TextOptions/Attack", order = 1)]
public class AttackTextOptions : BaseCombatTextOptions
{
    
    [Header("Color Options")]
    [SerializeField] 
    private TMPro.TMP_ColorGradient _attackColor;
    
    public override Sequence PrepareTextOptions(CombatText textHolder, string text, int extra)
    {
        var damage = textHolder.Text;
        damage.text = text;
        damage.colorGradientPreset = _attackColor;
        var trans = textHolder.transform;

        // Starting at zero scale makes the first stage grow the text in from nothing.
        trans.localScale = Vector3.zero;
        Sequence sequence = DOTween.Sequence();
        
        // Both move targets use the current position, so with defaults and Scale 1 the second
        // stage ends 2.5 units above the start, not above the first end point.
        Tween scaleUpJump = trans.DOLocalMove(trans.localPosition + (trans.up * _attackFirstYEnd * textHolder.Scale),
            _firstTime).SetEase(Ease.Linear);
        Tween scaleUpJump2 = trans.DOLocalMove(trans.localPosition + (trans.up * _attackSecondYEnd * textHolder.Scale),
            _secondTime).SetEase(Ease.Linear);
        Tween scaleUp = trans.DOScale(_attackFirstScaleEnd * textHolder.Scale, _firstTime).SetEase(Ease.Linear);
        Tween scaleUp2 = trans.DOScale(_attackSecondScaleEnd * textHolder.Scale, _secondTime).SetEase(Ease.Linear);
        Tween scaleDown = trans.DOScale(0, _thirdTime).SetEase(Ease.Linear);
        
        sequence.Append(scaleUpJump);
        // Join runs each scale tween alongside its move; defaults total 0.5 + 1 + 0.25 = 1.75
        // seconds.
        sequence.Join(scaleUp);
        
        sequence.Append(scaleUpJump2);
        sequence.Join(scaleUp2);
        
        sequence.Append(scaleDown);

        return sequence;
    }
    

    [Header("Move Data")]
    [SerializeField]
    private float _attackFirstYEnd = 2;
    [SerializeField]
    private float _attackSecondYEnd = 2.5f;
    [SerializeField]
    private float _attackFirstScaleEnd = 0.7f;
    [SerializeField]
    private float _attackSecondScaleEnd = 0.9f;
    [SerializeField]
    private float _firstTime = 0.5f;
    [SerializeField]
    private float _secondTime = 1;
    [SerializeField]
    private float _thirdTime = 0.25f;



}
