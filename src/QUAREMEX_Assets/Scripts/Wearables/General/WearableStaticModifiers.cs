// The static changes that a character's worn item makes to it (max health, rank, currency, health colour, abilities, extra passives).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This is serialized, so it is stored and edited as a field of its owner. It starts with every
/// modifier at zero or off and an empty passive list.
/// </summary>
[Serializable]
public class WearableStaticModifiers
{
    [Header("Stats")]
    [SerializeField] private int _maximumHealthModifier;
    [SerializeField] private int _rankModifier;
    [SerializeField] private int _currencyMultiplierModifier;

    [Header("Health Color")]
    [SerializeField] private ManaColorSO _healthColorModifier;

    [Header("Abilities")]
    [SerializeField] private CharacterAbility _basicAbilityModifier;
    [SerializeField] private bool _usesBasicBool;
    [SerializeField] private bool _usesBasicAbilityModifier;
    [SerializeField] private bool _usesAllAbilitiesBool;
    [SerializeField] private bool _usesAllAbilitiesModifier;

    [Header("Passives")]
    [SerializeField] private List<BasePassiveAbilitySO> _extraPassiveAbilities = new List<BasePassiveAbilitySO>();

    public int MaximumHealthModifier { get => _maximumHealthModifier; set => _maximumHealthModifier = value; }
    public int RankModifier { get => _rankModifier; set => _rankModifier = value; }
    public int CurrencyMultiplierModifier { get => _currencyMultiplierModifier; set => _currencyMultiplierModifier = value; }

    public ManaColorSO HealthColorModifier { get => _healthColorModifier; set => _healthColorModifier = value; }
    /// <summary>
    /// This is true only when a colour is set. Callers should use it rather than
    /// HealthColorModifier alone to decide whether to override the character's colour.
    /// </summary>
    public bool HasHealthColorModifier => _healthColorModifier != null && !_healthColorModifier.Equals(null);

    public CharacterAbility BasicAbilityModifier { get => _basicAbilityModifier; set => _basicAbilityModifier = value; }
    /// <summary>
    /// Both the CharacterAbility and its ability have to be set for the modifier to count.
    /// </summary>
    public bool HasBasicAbilityModifier => _basicAbilityModifier != null && _basicAbilityModifier.ability != null;

    //The "Bool" ones tell whether the modifier overrides the character's own setting
    public bool UsesBasicBool { get => _usesBasicBool; set => _usesBasicBool = value; }
    /// <summary>
    /// The value only has an effect while UsesBasicBool is true. The same holds for
    /// UsesAllAbilitiesModifier and UsesAllAbilitiesBool.
    /// </summary>
    public bool UsesBasicAbilityModifier { get => _usesBasicAbilityModifier; set => _usesBasicAbilityModifier = value; }
    public bool UsesAllAbilitiesBool { get => _usesAllAbilitiesBool; set => _usesAllAbilitiesBool = value; }
    public bool UsesAllAbilitiesModifier { get => _usesAllAbilitiesModifier; set => _usesAllAbilitiesModifier = value; }

    /// <summary>
    /// A null list is replaced with a new empty one, so callers can Add or Remove without checking.
    /// </summary>
    public List<BasePassiveAbilitySO> ExtraPassiveAbilities
    {
        get
        {
            if (_extraPassiveAbilities == null)
                _extraPassiveAbilities = new List<BasePassiveAbilitySO>();
            return _extraPassiveAbilities;
        }
    }

    public WearableStaticModifiers()
    {
    }

    /// <summary>
    /// The copy gets its own passive list, so adding or removing passives on it leaves the source
    /// untouched. The colour, the basic ability and the passive assets are the same objects in
    /// both.
    /// </summary>
    public WearableStaticModifiers(WearableStaticModifiers toCopy)
    {
        // A null source leaves the copy at its defaults.
        if (toCopy == null)
            return;

        _maximumHealthModifier = toCopy._maximumHealthModifier;
        _rankModifier = toCopy._rankModifier;
        _currencyMultiplierModifier = toCopy._currencyMultiplierModifier;
        _healthColorModifier = toCopy._healthColorModifier;
        _basicAbilityModifier = toCopy._basicAbilityModifier;
        _usesBasicBool = toCopy._usesBasicBool;
        _usesBasicAbilityModifier = toCopy._usesBasicAbilityModifier;
        _usesAllAbilitiesBool = toCopy._usesAllAbilitiesBool;
        _usesAllAbilitiesModifier = toCopy._usesAllAbilitiesModifier;
        // This reads through the property, so a null source list copies as an empty list.
        _extraPassiveAbilities = new List<BasePassiveAbilitySO>(toCopy.ExtraPassiveAbilities);
    }
}
