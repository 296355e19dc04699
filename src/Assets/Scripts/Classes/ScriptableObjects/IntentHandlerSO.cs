/*
 * A ScriptableObject that maps each IntentType to the sprite and colour data shown for it, and
 * turns an ability's intents into matching arrays of sprites and colours. Initialize must run
 * first: it rebuilds the lookup from every inspector array. TryGetIntentInfo falls back to
 * _noIntentData for any type not in the lookup, including when Initialize has not run.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "new_IntentHandler", menuName = "ScriptableObjects/Intents/Intent Handler", order = 1)]
public class IntentHandlerSO : ScriptableObject
{
    [Header("Default Intent Data")]
    [SerializeField] private IntentInfoBasic _noIntentData;

    [Header("Basic Intent Data")]
    [SerializeField] private IntentInfoBasic[] _healIntentData;
    [SerializeField] private IntentInfoBasic[] _swapIntentData;
    [SerializeField] private IntentInfoBasic[] _manaIntentData;
    [SerializeField] private IntentInfoBasic[] _otherIntentData;
    [SerializeField] private IntentInfoBasic[] _miscIntentData;
    [SerializeField] private IntentInfoBasic[] _statusFieldIntentData;
    [SerializeField] private IntentInfoBasic[] _removeStatusFieldIntentData;

    [Header("Damage Intent Data")]
    [SerializeField] private IntentInfoDamage[] _damageIntentData;

    private Dictionary<IntentType, IntentInfo> _intentDB = new Dictionary<IntentType, IntentInfo>();

    public void Initialize()
    {
        // Clearing first lets Initialize run again without re-adding old keys. A type listed twice
        // across the arrays still makes Dictionary.Add throw.
        _intentDB.Clear();

        foreach (IntentInfoBasic intent in _healIntentData)
        { _intentDB.Add(intent.Type, intent); }
        foreach (IntentInfoBasic intent in _swapIntentData)
        { _intentDB.Add(intent.Type, intent); }
        foreach (IntentInfoBasic intent in _manaIntentData)
        { _intentDB.Add(intent.Type, intent); }
        foreach (IntentInfoBasic intent in _otherIntentData)
        { _intentDB.Add(intent.Type, intent); }
        foreach (IntentInfoBasic intent in _miscIntentData)
        { _intentDB.Add(intent.Type, intent); }
        foreach (IntentInfoBasic intent in _statusFieldIntentData)
        { _intentDB.Add(intent.Type, intent); }
        foreach (IntentInfoBasic intent in _removeStatusFieldIntentData)
        { _intentDB.Add(intent.Type, intent); }

        // Damage entries go into the same dictionary as the basic ones, stored as their IntentInfo
        // base.
        foreach (IntentInfoDamage intent in _damageIntentData)
        { _intentDB.Add(intent.Type, intent); }
    }

    public IntentInfo TryGetIntentInfo(IntentType type)
    {
        if (_intentDB.TryGetValue(type, out IntentInfo intentInfo))
        { return intentInfo; }

        return _noIntentData;
    }

    public Sprite[] GenerateSpritesFromAbility(AbilitySO ability, bool casterIsCharacter, out Color[] spriteColors)
    {
        List<Sprite> spriteOutput = new List<Sprite>();
        List<Color> spriteColorOutput = new List<Color>();

        foreach(IntentTargetInfo intentDivisions in ability.intents)
        {
            // True when the targets are on the caster's own side, such as a character targeting
            // allies, or a non-character targeting non-allies. The flag selects which sprite and
            // colour variant each intent returns.
            bool sameCasterTargetSide = (casterIsCharacter == intentDivisions.targets.AreTargetAllies);
            foreach (IntentType intent in intentDivisions.targetIntents)
            {
                IntentInfo intentInfo = TryGetIntentInfo(intent);
                spriteOutput.Add(intentInfo.GetSprite(sameCasterTargetSide));
                spriteColorOutput.Add(intentInfo.GetColor(sameCasterTargetSide));
            }
        }

        // Sprites and colours are added in lockstep, so index i of both arrays describes the same
        // intent, in the ability's order.
        spriteColors = spriteColorOutput.ToArray();
        return spriteOutput.ToArray();
    }

    public Sprite[] GenerateSpritesFromIntentTargetInfo(IntentTargetInfo targetInfo, bool casterIsCharacter, out Color[] spriteColors)
    {
        List<Sprite> spriteOutput = new List<Sprite>();
        List<Color> spriteColorOutput = new List<Color>();

        // This is the same lookup as GenerateSpritesFromAbility, but for a single intent group.
        bool sameCasterTargetSide = (casterIsCharacter == targetInfo.targets.AreTargetAllies);
        foreach (IntentType intent in targetInfo.targetIntents)
        {
            IntentInfo intentInfo = TryGetIntentInfo(intent);
            spriteOutput.Add(intentInfo.GetSprite(sameCasterTargetSide));
            spriteColorOutput.Add(intentInfo.GetColor(sameCasterTargetSide));
        }

        spriteColors = spriteColorOutput.ToArray();
        return spriteOutput.ToArray();
    }
}
