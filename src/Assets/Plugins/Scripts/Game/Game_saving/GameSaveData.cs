using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class used for saving/loading data.
/// </summary>
[Serializable]
public class GameSaveData
{
    public HashSet<string> unlockedCharacters = new HashSet<string>();
    public HashSet<string> unlockedItems = new HashSet<string>();
    public HashSet<string> completedQuests = new HashSet<string>();

    /// <summary>
    /// Stores how many times each type of enemy was killed and if get slapped by Bosch.
    /// </summary>
    public Dictionary<string, EnemyKilledSaveData> enemiesKilled = new Dictionary<string, EnemyKilledSaveData>();
    public Dictionary<string, int> charactersKilled = new Dictionary<string, int>();
    /// <summary>
    /// All the miscellaneous game data
    /// </summary>
    public Dictionary<string, int> intGameData = new Dictionary<string, int>();
    /// <summary>
    /// All the miscellaneous game data
    /// </summary>
    public Dictionary<string, bool> boolGameData = new Dictionary<string, bool>();

    /// <summary>
    /// Starts with only "Nowak_CH" unlocked. The generator builds on this, so every generated save
    /// has that character.
    /// </summary>
    public GameSaveData()
    {
        unlockedCharacters.Add("Nowak_CH");
    }
    public GameSaveData(InGameDataSO data)
    {
        // The second check also catches an object that compares equal to null even though its
        // reference is not null.
        if (data == null || data.Equals(null))
        {
            // Without data, three characters start unlocked instead of the single one from the
            // parameterless constructor.
            unlockedCharacters.Add("Nowak_CH");
            unlockedCharacters.Add("Boyle_CH");
            unlockedCharacters.Add("Hans_CH");
            return;
        }

        // Every collection is copied into a new instance, so later changes here do not alter the
        // collections of data.
        unlockedCharacters = new HashSet<string>(data.UnlockedCharacters);
        unlockedItems = new HashSet<string>(data.UnlockedItems);
        completedQuests = new HashSet<string>(data.CompletedQuests);
        enemiesKilled = new Dictionary<string, EnemyKilledSaveData>(data.EnemiesKilled);
        charactersKilled = new Dictionary<string, int>(data.CharactersKilled);
        intGameData = new Dictionary<string, int>(data.IntGameData);
        boolGameData = new Dictionary<string, bool>(data.BoolGameData);
    }
}
/// <summary>
/// Class used for storing how many times a certain enemy was killed.
/// </summary>
[Serializable]
public class EnemyKilledSaveData
{
    public int timesKilled = 0;
    public bool slapped = false;
}
