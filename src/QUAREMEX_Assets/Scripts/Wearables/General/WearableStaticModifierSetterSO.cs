// A worn item's static modifier: adds its changes to the character's WearableStaticModifiers when attached and takes them back when removed.
using UnityEngine;

[CreateAssetMenu(fileName = "StaticModifier_Setter", menuName = "ScriptableObjects/Data/Wearables/Static Modifier Setter", order = 1)]
public class WearableStaticModifierSetterSO : ScriptableObject
{
    [Header("Stats Data")]
    [SerializeField] private int _maximumHealthModifier;
    [SerializeField] private int _rankModifier;
    [SerializeField] private int _currencyMultiplierModifier;

    [Header("Health Color Data")]
    [SerializeField] private ManaColorSO _healthColor;

    [Header("Abilities Data")]
    [SerializeField] private bool _changesBasicAbility;
    [SerializeField] private CharacterAbility _basicAbility;
    [SerializeField] private bool _setsUsesBasicAbility;
    [SerializeField] private bool _usesBasicAbility;
    [SerializeField] private bool _setsUsesAllAbilities;
    [SerializeField] private bool _usesAllAbilities;

    [Header("Passives Data")]
    [SerializeField] private BasePassiveAbilitySO[] _extraPassiveAbilities;

    /// <summary>
    /// Numeric values are added, so several wearables stack. For example, +2 and +3 max health give
    /// 5. The colour, the basic ability and the "uses" flags overwrite whatever is set, with the
    /// last one attached winning. A null colour leaves the current one alone, and null passives are
    /// skipped.
    /// </summary>
    public virtual void OnAttachedToCharacter(WearableStaticModifiers modifiers, CharacterSO character, int rank)
    {
        if (modifiers == null)
            return;

        modifiers.MaximumHealthModifier += _maximumHealthModifier;
        modifiers.RankModifier += _rankModifier;
        modifiers.CurrencyMultiplierModifier += _currencyMultiplierModifier;

        if (_healthColor != null)
            modifiers.HealthColorModifier = _healthColor;

        if (_changesBasicAbility)
            modifiers.BasicAbilityModifier = _basicAbility;

        // The Bool flag marks the override as active, and the value next to it is what the
        // override sets.
        if (_setsUsesBasicAbility)
        {
            modifiers.UsesBasicBool = true;
            modifiers.UsesBasicAbilityModifier = _usesBasicAbility;
        }

        if (_setsUsesAllAbilities)
        {
            modifiers.UsesAllAbilitiesBool = true;
            modifiers.UsesAllAbilitiesModifier = _usesAllAbilities;
        }

        if (_extraPassiveAbilities != null)
        {
            foreach (BasePassiveAbilitySO passive in _extraPassiveAbilities)
            {
                if (passive != null)
                    modifiers.ExtraPassiveAbilities.Add(passive);
            }
        }
    }

    /// <summary>
    /// The same amounts are subtracted, which undoes the attach only if the asset's values have not
    /// changed in between. The colour and the basic ability are cleared only when they are still
    /// this asset's, so another wearable's override survives.
    /// </summary>
    public virtual void OnDettachedFromCharacter(WearableStaticModifiers modifiers)
    {
        if (modifiers == null)
            return;

        modifiers.MaximumHealthModifier -= _maximumHealthModifier;
        modifiers.RankModifier -= _rankModifier;
        modifiers.CurrencyMultiplierModifier -= _currencyMultiplierModifier;

        if (_healthColor != null && modifiers.HealthColorModifier == _healthColor)
            modifiers.HealthColorModifier = null;

        if (_changesBasicAbility && modifiers.BasicAbilityModifier == _basicAbility)
            modifiers.BasicAbilityModifier = null;

        // These flags are turned off no matter which wearable set them. The override value itself
        // is left as it is.
        if (_setsUsesBasicAbility)
            modifiers.UsesBasicBool = false;

        if (_setsUsesAllAbilities)
            modifiers.UsesAllAbilitiesBool = false;

        if (_extraPassiveAbilities != null)
        {
            foreach (BasePassiveAbilitySO passive in _extraPassiveAbilities)
            {
                // List.Remove takes out only the first match. A passive added by two wearables
                // keeps one copy after one of them is removed.
                modifiers.ExtraPassiveAbilities.Remove(passive);
            }
        }
    }
}
