using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script that controls the layout of the information of each selectable character
/// </summary>
public class SelectableCharacterInformationLayout : MonoBehaviour
{
    [Header("Character Basics")]
    [SerializeField] private Image _image;
    [SerializeField] private TMP_Text _name;

    [Header("Character Health")]
    [SerializeField] private HealthBarLayout _healthBar;

    [Header("Ability Layout List")]
    [SerializeField] private AbilityUIMainMenuLayout _basicAbilityUILayout;
    [SerializeField] private AbilityUIMainMenuLayout[] _abilityUILayouts;

    [Header("Options")]
    [SerializeField] private AbilityOptionUILayout[] _options;

    [Header("Passive Layout List")]
    [SerializeField] private PassiveUIMainMenuLayout[] _passiveUILayouts;

    [Header("Extra info")]
    [SerializeField] private ExtraInformationUIHandler _extraInfo;

    [Header("Sounds")]
    [EventRef]
    [SerializeField] private string _clickEvent = "";

    private CharacterSO _character;

    /// <summary>
    /// Index into both the rank abilities and _options. It is reset to 0 for every new character.
    /// </summary>
    public int IgnoredAbility { get; private set; }

    /// <summary>
    /// Sets the information draw in the UI
    /// </summary>
    /// <param name="character">Character to use its information</param>
    public void SetInformation(CharacterSO character)
    {
        // Reset first so a choice made for the previous character doesn't carry over to this one.
        IgnoredAbility = 0;
        _character = character;
        _image.sprite = _character.characterSprite;
        _name.text = _character.characterName;

        //Sets the passives to the UI
        for (int i = 0; i < _passiveUILayouts.Length; i++)
        {
            // Unused passive slots are hidden. Passives beyond the number of slots are never
            // shown.
            if (i < _character.passiveAbilities.Length)
            {
                var ability = _character.passiveAbilities[i];
                _passiveUILayouts[i].SetInformation(ability.passiveIcon);
            }
            else
            {
                _passiveUILayouts[i].HideInformation();
            }
        }

        //Showing the basic ability
        if (_character.usesBasicAbility)
        {
            _basicAbilityUILayout.SetInformation(_character.basicCharAbility.ability.abilitySprite);
        }
        else
        {
            _basicAbilityUILayout.HideInformation();
        }

        //Showing the abilities
        bool usesAllAbilities = _character.usesAllAbilities;
        // Runs before the ranked data check, so the option buttons are refreshed even when the
        // ability slots end up hidden.
        SetOptions(usesAllAbilities);

        // Without ranked data there is no rank to index, so the health bar and every ability slot
        // are hidden.
        if (!character.HasRankedData)
        {
            _healthBar.HideInformation();
            foreach (AbilityUIMainMenuLayout ability in _abilityUILayouts)
                ability.HideInformation();
            return;
        }

        // The shown rank is whatever ClampRank returns for 0; the same call is repeated in the
        // hover and option handlers.
        int currRank = _character.ClampRank(0);
        _healthBar.SetInformation(_character.healthColor, _character.GetMaxHealth(currRank));
        SetAbilities(_character, currRank, usesAllAbilities);
    }

    /// <summary>
    /// Handles the options so only the required ones are shown on screen
    /// </summary>
    /// <param name="usesAllAbilities">If it can use all abilities</param>
    private void SetOptions(bool usesAllAbilities)
    {
        for (int i = 0; i < _options.Length; i++)
        {
            // Options are shown only when the character can't use all abilities. Only the option
            // matching IgnoredAbility is marked selected.
            _options[i].Activation(!usesAllAbilities);
            _options[i].OptionSelection(i == IgnoredAbility);
        }
    }

    /// <summary>
    /// Sets the abilities that can be used by the menu
    /// </summary>
    /// <param name="character">Character</param>
    /// <param name="rank">Current rank</param>
    /// <param name="usesAllAbilities">If it can use all its abilities</param>
    private void SetAbilities(CharacterSO character, int rank, bool usesAllAbilities)
    {
        // rank must be a valid index into rankedData; every caller passes a ClampRank result.
        CharacterAbility[] abilities = character.rankedData[rank].rankAbilities;
        for (int i = 0; i < _abilityUILayouts.Length; i++)
        {
            if (i < abilities.Length)
            {
                //Hides the ignored ability
                if (usesAllAbilities || i != IgnoredAbility)
                {
                    _abilityUILayouts[i].SetInformation(abilities[i].ability.abilitySprite);
                }
                else
                {
                    _abilityUILayouts[i].HideInformation();
                }
            }
            else
            {
                _abilityUILayouts[i].HideInformation();
            }
        }
    }

    /// <summary>
    /// Sets the ignored ability and updates the options
    /// </summary>
    /// <param name="optionID">ID of the option</param>
    public void OnOptionSelected(int optionID)
    {
        RuntimeManager.PlayOneShot(_clickEvent);

        IgnoredAbility = optionID;

        // Clamped against the option count, not the ability count. With 3 options, an ID of 5 or
        // -1 becomes 0.
        if (IgnoredAbility < 0 || IgnoredAbility >= _options.Length)
            IgnoredAbility = 0;

        //Checking for character
        if (!_character || _character.Equals(null)) return;

        bool usesAllAbilities = _character.usesAllAbilities;
        if (_character.HasRankedData)
        {
            int currRank = _character.ClampRank(0);
            SetAbilities(_character, currRank, usesAllAbilities);
        }
        // Refreshed last so the selection highlight follows the new IgnoredAbility.
        SetOptions(usesAllAbilities);
    }

    /// <summary>
    /// Event when passive has entered
    /// </summary>
    /// <param name="id">ID of the passive</param>
    public void OnPassiveEnter(int id)
    {
        //Checking for character
        if (!_character || _character.Equals(null)) return;

        //Checks for the ability
        BasePassiveAbilitySO[] abilities = _character.passiveAbilities;
        // IDs with no matching passive are ignored and leave the panel as it was.
        if (id < 0 || id >= abilities.Length) return;

        _extraInfo.SetPassiveInformation(abilities[id], true);
    }

    /// <summary>
    /// Event when ability has entered
    /// </summary>
    /// <param name="id">ID of the ability</param>
    public void OnAbilityEnter(int id)
    {
        //Checking for character
        if (!_character || _character.Equals(null)) return;
        if (!_character.HasRankedData) return;

        //Checks for the ability
        int currRank = _character.ClampRank(0);
        CharacterAbility[] abilities = _character.rankedData[currRank].rankAbilities;
        CharacterAbility currAbility;
        // Any ID outside the rank's abilities, e.g. -1, shows the basic ability instead.
        if (id < 0 || id >= abilities.Length)
            currAbility = _character.basicCharAbility;
        else
            currAbility = abilities[id];

        _extraInfo.SetAttackInformation(currAbility.ability, currAbility.cost);
    }

    /// <summary>
    /// Hides the current information of the UI
    /// </summary>
    public void OnPassiveOrAbilityExit()
    {
        _extraInfo.HideInformation();
    }
}
