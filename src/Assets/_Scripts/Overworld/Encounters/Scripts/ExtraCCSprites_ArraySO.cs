/*
 * Combat sprite source that walks paired front and back sprite arrays. It returns the pair at an
 * index together with the next index to use, wrapping to the start when looping is on.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_ExCharSprites_Array", menuName = "ScriptableObjects/Combat/ExtraCharacterSprites/Array", order = 1)]
public class ExtraCCSprites_ArraySO : ExtraCharacterCombatSpritesSO
{
    [Header("Data")]
    [SerializeField] private UnityEngine.Sprite[] _frontSprite;
    [SerializeField] private UnityEngine.Sprite[] _backSprite;

    [SerializeField] private ExtraSpriteType _useDefault;
    [SerializeField] private ExtraSpriteType _useSpecial;

    [SerializeField] private bool _doesLoop = false;

    /// <summary>
    /// _useDefault is checked first, so if both fields hold the same type, UseDefault wins.
    /// </summary>
    public override ExtraSpriteOptions GetSpriteOptions(ExtraSpriteType type)
    {
        if (type == _useDefault) return ExtraSpriteOptions.UseDefault;
        if (type == _useSpecial) return ExtraSpriteOptions.UseSpecial;
        return ExtraSpriteOptions.DoNothing;
    }

    /// <summary>
    /// Only the shorter array's length counts. The index is clamped to the last pair and then
    /// advanced. With length 3, index 2 returns pair 2 and then 0 when looping, or 3 when not;
    /// index 5 clamps to 2 the same way. Empty arrays give null sprites and 0.
    /// </summary>
    public override int TryGetSpecialSprites(int specialID, out Sprite front, out Sprite back)
    {
        int length = Mathf.Min(_frontSprite.Length, _backSprite.Length);

        if (length == 0)
        {
            front = null;
            back = null;
            return 0;
        }

        if (specialID >= length) specialID = length - 1;

        front = _frontSprite[specialID];
        back = _backSprite[specialID];

        specialID += 1;

        if (_doesLoop && specialID >= length) specialID = 0;
        return specialID;
    }

}
