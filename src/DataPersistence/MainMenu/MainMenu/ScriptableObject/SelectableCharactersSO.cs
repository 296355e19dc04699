/*
 * Holds the menu's character roster: one fixed main character plus a list of other characters
 * named by string. PrepareCharacters reloads every entry against the set of unlocked names,
 * leaving locked entries with no character. For each loaded entry it also records whether two
 * achievements are unlocked offline. The main menu reads this roster after each preparation to
 * build the selection UI and the starting parties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "new_SelectableCharactersDB", menuName = "ScriptableObjects/MainMenu/Selectable Characters", order = 1)]
public class SelectableCharactersSO : ScriptableObject {
    [Header("Checks")]
    [SerializeField] SteamAchievementsManagerData _steamAchievements = null;

    [Header("Character Data")]
    [SerializeField] SelectableMainCharacterData _mainCharacter = null;
    [SerializeField] SelectableCharacterData[] _characters = null;

    public SelectableMainCharacterData MainCharacter { get => _mainCharacter; }
    public SelectableCharacterData[] Characters { get => _characters; }

    public void PrepareCharacters(HashSet<string> unlockedCharacters) {
        foreach(SelectableCharacterData character in _characters) {
            character.TryLoadIfAvailable(unlockedCharacters);

            // Need to load achievement extra data for special characters
            if (character.HasCharacter) {
                // Achievement flags are only refreshed for unlocked entries; locked ones keep
                // whatever they last held.
                bool hasWitness = _steamAchievements.IsAchievementOfflineUnlocked(character.TheWitnessAch);
                bool hasDivine = _steamAchievements.IsAchievementOfflineUnlocked(character.TheDivineAch);

                character.SetAchievementState(hasWitness, hasDivine);
            }
        }
    }
}

[System.Serializable]
public class SelectableMainCharacterData {
    [SerializeField] CharacterSO _character = null;
    [SerializeField] Sprite _portrait = null;
    [SerializeField] Sprite _noPortrait = null;
    /// <summary>
    /// Index of the ability to leave out; the main menu replaces values outside 0..2 with a random
    /// index.
    /// </summary>
    [SerializeField] int _ignoredAbility = 0;

    public CharacterSO Character { get => _character; }
    public Sprite Portrait { get => _portrait; }
    public Sprite NoPortrait { get => _noPortrait; }
    public int IgnoredAbility { get => _ignoredAbility; }
}

[Serializable]
public class SelectableCharacterData {
    /// <summary>
    /// The character loads only when this name is in the unlocked set.
    /// </summary>
    [SerializeField][CharacterRef] string _characterName = "";
    [SerializeField] Sprite _portrait = null;
    [SerializeField] Sprite _noPortrait = null;
    [Header("Achievement")]
    [SerializeField] Achievement _theWitnessAch = Achievement.ACH_Unlock_Agon_Osman;
    [SerializeField] Achievement _theDivineAch = Achievement.ACH_Unlocked_Agon_Heaven;

    public CharacterSO LoadedCharacter { get; private set; }
    public bool HasTheWitness { get; private set; }
    public bool HasTheDivine { get; private set; }

    /// <summary>
    /// False both when no character is loaded and when the stored reference reports Equals(null).
    /// </summary>
    public bool HasCharacter {
        get { return LoadedCharacter != null && !LoadedCharacter.Equals(null); }
    }
    public string CharacterName { get => _characterName; }
    public Sprite Portrait { get => _portrait; }
    public Sprite NoPortrait { get => _noPortrait; }
    public Achievement TheWitnessAch { get => _theWitnessAch; }
    public Achievement TheDivineAch { get => _theDivineAch; }

    /// <summary>
    /// Locked names clear LoadedCharacter, so re-preparing resets entries that are no longer
    /// unlocked.
    /// </summary>
    public void TryLoadIfAvailable(HashSet<string> unlockedCharacters) {
        if (unlockedCharacters.Contains(_characterName)) {
            LoadedCharacter = LoadedAssetsHandler.GetCharacter(_characterName);
        } else {
            LoadedCharacter = null;
        }
    }

    public void SetAchievementState(bool theWitness, bool theDivine) {
        HasTheWitness = theWitness;
        HasTheDivine = theDivine;
    }
}
