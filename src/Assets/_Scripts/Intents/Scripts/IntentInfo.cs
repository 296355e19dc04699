/*
 * Serializable display data for an intent: a type, a sprite, a color and a sound event path, where
 * subclasses decide which sprite and color to return for a boolean flag. The basic variant ignores
 * the flag and always returns its own pair, while the damage variant holds a second sprite and
 * color for the false case.
 */
using FMODUnity;
using System;
using UnityEngine;

[System.Serializable]
public abstract class IntentInfo
{
    [SerializeField] protected IntentType _type = IntentType.Misc_Hidden;

    public IntentType Type => _type;

    [SerializeField] protected UnityEngine.Sprite _sprite;
    [SerializeField] protected UnityEngine.Color _color = UnityEngine.Color.white;
    [EventRef][SerializeField] protected string _sound = "";

    public string Sound => _sound;

    public abstract UnityEngine.Sprite GetSprite(bool selector);
    public abstract UnityEngine.Color GetColor(bool selector);
}

[System.Serializable]
public class IntentInfoBasic : IntentInfo
{
    public override UnityEngine.Sprite GetSprite(bool selector)
    {
        return _sprite;
    }

    public override UnityEngine.Color GetColor(bool selector)
    {
        return _color;
    }
}

[System.Serializable]
public class IntentInfoDamage : IntentInfo
{
    [SerializeField] private UnityEngine.Sprite _enemySprite;
    [SerializeField] private UnityEngine.Color _enemyColor = UnityEngine.Color.white;

    /// <summary>
    /// When isTargetCharacter is false the enemy sprite is returned, otherwise the base sprite;
    /// GetColor follows the same rule.
    /// </summary>
    public override UnityEngine.Sprite GetSprite(bool isTargetCharacter)
    {
            if (!isTargetCharacter) return _enemySprite;
        return _sprite;
    }

    public override UnityEngine.Color GetColor(bool isTargetCharacter)
    {
        if (!isTargetCharacter) return _enemyColor;
        return _color;
    }
}
