/*
 * Sets a combat text's string and color gradient, then builds a tween that grows the text from
 * zero in two linear steps and shrinks it away. At the same time the text drifts along its forward
 * axis. The scale targets and the drift distance are multiplied by the holder's Scale.
 */
using DG.Tweening;
using UnityEngine;
[CreateAssetMenu(fileName = "new_Extra_TxtOpt", menuName = "ScriptableObjects/Combat/TextOptions/Extra", order = 1)]
public class ExtraTextOptions : BaseCombatTextOptions
{
        
    [Header("Color Options")]
    [SerializeField]
    private TMPro.TMP_ColorGradient _extraColor;
    
    public override Sequence PrepareTextOptions(CombatText textHolder, string text, int extra)
    {

        var damage = textHolder.Text;
        damage.text = text;
        damage.colorGradientPreset = _extraColor;
        var trans = textHolder.transform;

        // Starting at zero makes the first tween grow the text from nothing.
        trans.localScale = Vector3.zero;
        Sequence sequence = DOTween.Sequence();
        
        Tween scaleUp = trans.DOScale(_extraFirstScaleEnd * textHolder.Scale, _firstTime).SetEase(Ease.Linear);
        Tween scaleUp2 = trans.DOScale(_extraSecondScaleEnd * textHolder.Scale, _secondTime).SetEase(Ease.Linear);
        Tween scaleDown = trans.DOScale(0, _thirdTime).SetEase(Ease.Linear);
        
        // Join on the empty sequence places scaleUp at time zero, and the two Appends then follow
        // it in order.
        sequence.Join(scaleUp);

        sequence.Append(scaleUp2);
        
        
        sequence.Append(scaleDown);

        Sequence sequencetwo = DOTween.Sequence();

        // The drift lasts the sum of the three scale phases, so it ends as the shrink does; with
        // defaults that is 0.2 + 1 + 0.25 = 1.45 seconds.
        Tween goUp = trans.DOLocalMove(trans.localPosition + (trans.forward * _goBackEnd * textHolder.Scale),
            _firstTime + _secondTime + _thirdTime).SetEase(Ease.Linear);
        
        sequencetwo.Join(goUp);
        // Joining the scale sequence makes it run in parallel with the drift.
        sequencetwo.Join(sequence);

        return sequencetwo;
    }

    [Header("Move Data")] 
    [SerializeField] 
    private float _goBackEnd = 1;
    [SerializeField]
    private float _extraFirstScaleEnd = .8f;
    [SerializeField]
    private float _extraSecondScaleEnd = 1f;
    [SerializeField]
    private float _firstTime = 0.2f;
    [SerializeField]
    private float _secondTime = 1;
    [SerializeField]
    private float _thirdTime = 0.25f;
    
}
