/*
 * Combat sprite source with one fixed front and back pair. It maps two configured sprite types to
 * the default or special option and returns the same pair for any index.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_ExCharSprites_Basic", menuName = "ScriptableObjects/Combat/ExtraCharacterSprites/Basic", order = 1)]
public class ExtraCCSprites_BasicSO : ExtraCharacterCombatSpritesSO
{
    [Header("Data")]
    [SerializeField] private UnityEngine.Sprite _frontSprite;
    [SerializeField] private UnityEngine.Sprite _backSprite;

    [SerializeField] private ExtraSpriteType _useDefault;
    [SerializeField] private ExtraSpriteType _useSpecial;

    public override ExtraSpriteOptions GetSpriteOptions(ExtraSpriteType type)
    {
        if (type == _useDefault) return ExtraSpriteOptions.UseDefault;
        if (type == _useSpecial) return ExtraSpriteOptions.UseSpecial;
        return ExtraSpriteOptions.DoNothing;
    }

    /// <summary>
    /// The index comes back unchanged, so a caller stepping through indices keeps getting this one
    /// pair.
    /// </summary>
    public override int TryGetSpecialSprites(int specialID, out Sprite front, out Sprite back)
    {
        front = _frontSprite;
        back = _backSprite;
        return specialID;
    }
}
