/*
 * Combat text options for damage numbers. The extra argument is read as a DamageType to pick a
 * TextMeshPro colour gradient. The text and gradient are written into the holder, and a DOTween
 * sequence holding a single local jump is returned.
 */
using DG.Tweening;
using UnityEngine;
[CreateAssetMenu(fileName = "new_Damage_TxtOpt", menuName = "ScriptableObjects/Combat/TextOptions/Damage", order = 1)]
public class DamageTextOptions : BaseCombatTextOptions
{
    [Header("Color Options")]
    [SerializeField] 
    private TMPro.TMP_ColorGradient _weakColor;
    [SerializeField] 
    private TMPro.TMP_ColorGradient _normalColor;
    [SerializeField] 
    private TMPro.TMP_ColorGradient _heavyColor;
    [SerializeField] 
    private TMPro.TMP_ColorGradient _deadlyColor;
    [SerializeField] 
    private TMPro.TMP_ColorGradient _manaColor;
    [SerializeField] 
    private TMPro.TMP_ColorGradient _fireColor;
    [SerializeField] 
    private TMPro.TMP_ColorGradient _linkedDmgColor;
    [SerializeField] 
    private TMPro.TMP_ColorGradient _rupturedColor;

    public override Sequence PrepareTextOptions(CombatText textHolder, string text, int extra)
    {
        // extra is expected to carry a DamageType cast to int. A value matching no case leaves the
        // gradient null.
        DamageType type = (DamageType) extra;
        

        
        TMPro.TMP_ColorGradient prefix = null;
        switch (type)
        {
            // None shares the weak gradient.
            case DamageType.None:
                prefix = _weakColor;
                break;
            case DamageType.Weak:
                prefix = _weakColor;
                break;
            case DamageType.Normal:
                prefix = _normalColor;
                break;
            case DamageType.Heavy:
                prefix = _heavyColor;
                break;
            case DamageType.Deadly:
                prefix = _deadlyColor;
                break;
            case DamageType.Fire:
                prefix = _fireColor;
                break;
            case DamageType.Linked:
                prefix = _linkedDmgColor;
                break;
            case DamageType.Ruptured:
                prefix = _rupturedColor;
                break;
            case DamageType.Mana:
                prefix = _manaColor;
                break;
        }

        var damage = textHolder.Text;
        damage.text = text;
        damage.colorGradientPreset = prefix;
        var trans = textHolder.transform;

        Sequence sequence = DOTween.Sequence();

        // The text jumps once and lands back where it started. The height is _jumpForce times the
        // holder's Scale, so force 1 with scale 2 gives 2 units over _jumpTime seconds, with
        // linear easing.
        Tween jump = trans.DOLocalJump(trans.localPosition, (_jumpForce * textHolder.Scale), 1, _jumpTime).SetEase(Ease.Linear);
        sequence.Append(jump); 
        
        
        return sequence;
    }

    /// <summary>
    /// The defaults are a jump power of 1 and a duration of half a second.
    /// </summary>
    [Header("Move Data")]
    [SerializeField]
    private float _jumpForce = 1;
    [SerializeField]
    private float _jumpTime = .5f;
}
