/*
 * Keeps the game's lasting progress across runs: unlocked characters and items, completed quests,
 * kill tallies, and named int and bool variables. TryFillWithSaveData replaces every collection
 * from a GameSaveData, and the typed methods update them during play. InitializeDialogueFunctions
 * exposes the same state to a Yarn DialogueRunner as functions and commands, so dialogue scripts
 * read and change exactly what gameplay code sees. Named counters live in the int dictionary and
 * read as 0 when absent, so helpers such as KillCharacter or UpdateCombatsWon work from their
 * first call without setup.
 */
using Yarn.Unity;
using System.Collections.Generic;
using Tools;
using UnityEngine;

[CreateAssetMenu(fileName = "InGameData", menuName = "ScriptableObjects/Game/InGameData", order = 1)]
public class InGameDataSO : ScriptableObject, IGameCheckData
{
    #region Persistent Data

    #region Observer
    /// <summary>
    /// These properties hand out the live collections, not copies, so changes made through them
    /// alter the stored state directly.
    /// </summary>
    public HashSet<string> UnlockedCharacters { get { return _unlockedCharacters; } }
    public HashSet<string> UnlockedItems { get { return _unlockedItems; } }
    public HashSet<string> CompletedQuests { get { return _completedQuests; } }
    public Dictionary<string, EnemyKilledSaveData> EnemiesKilled { get { return _enemiesKilled; } }
    public Dictionary<string, int> CharactersKilled { get { return _charactersKilled; } }
    public Dictionary<string, int> IntGameData { get { return _intGameData; } }
    public Dictionary<string, bool> BoolGameData { get { return _boolGameData; } }
    #endregion
    #region Private
    private HashSet<string> _unlockedCharacters = new HashSet<string>();
    private HashSet<string> _unlockedItems = new HashSet<string>();
    private HashSet<string> _completedQuests = new HashSet<string>();
    private Dictionary<string, EnemyKilledSaveData> _enemiesKilled = new Dictionary<string, EnemyKilledSaveData>();
    private Dictionary<string, int> _charactersKilled = new Dictionary<string, int>();
    private Dictionary<string, int> _intGameData = new Dictionary<string, int>();
    private Dictionary<string, bool> _boolGameData = new Dictionary<string, bool>();
    #endregion

    #region Serialization
    /// <summary>
    /// Replaces each collection with a fresh copy of the save data's contents, so later edits here
    /// leave the GameSaveData collections unchanged. The dictionary copy is shallow, so the
    /// EnemyKilledSaveData entries stay shared objects. Every collection in data must be non-null,
    /// since the copy constructors throw on null. The method always returns true.
    /// </summary>
    public bool TryFillWithSaveData(GameSaveData data)
    {
        _unlockedCharacters = new HashSet<string>(data.unlockedCharacters);
        _unlockedItems = new HashSet<string>(data.unlockedItems);
        _completedQuests = new HashSet<string>(data.completedQuests);
        _enemiesKilled = new Dictionary<string, EnemyKilledSaveData>(data.enemiesKilled);
        _charactersKilled = new Dictionary<string, int>(data.charactersKilled);
        _intGameData = new Dictionary<string, int>(data.intGameData);
        _boolGameData = new Dictionary<string, bool>(data.boolGameData);

        return true;
    }
    #endregion

    #region Save Manipulation

    #region Dialogue Interaction
    #region Private
    /// <summary>
    /// Yarn command handler that parses info[0] as an integer and adds it to the running total;
    /// e.g. a stored 10 plus an argument of "50" gives 60. A non-numeric argument leaves the total
    /// unchanged, and an empty info array throws.
    /// </summary>
    public void PayAnton(string[] info)
    {
        if (int.TryParse(info[0], out int amount))
        {
            int currentPayed = GetIntData(DataUtils.antonPayedVar);
            currentPayed += amount;

            SetIntData(DataUtils.antonPayedVar, currentPayed);
        }
    }
    public void PayBronzo(string[] info)
    {
        if (int.TryParse(info[0], out int amount))
        {
            int currentPayed = GetIntData(DataUtils.bronzoPayedVar);
            currentPayed += amount;

            SetIntData(DataUtils.bronzoPayedVar, currentPayed);
        }
    }
    /// <summary>
    /// Sets the Bronzo total back to 0; the command's arguments are ignored.
    /// </summary>
    public void ResetBronzo(string[] info)
    {
        SetIntData(DataUtils.bronzoPayedVar, 0);
    }
    /// <summary>
    /// Not registered with dialogue; it raises the combats-won counter by one, starting from 0 when
    /// unset.
    /// </summary>
    public void UpdateCombatsWon()
    {
        int currentCombatsWon = GetIntData(DataUtils.combatsWonVar);
        currentCombatsWon++;

        SetIntData(DataUtils.combatsWonVar, currentCombatsWon);
    }

    /// <summary>
    /// Counts how many times the ask-Clive command ran; its arguments are ignored.
    /// </summary>
    public void AskClive(string[] info)
    {
        int timesAsked = GetIntData(DataUtils.askedCliveTimesVar);
        timesAsked++;

        SetIntData(DataUtils.askedCliveTimesVar, timesAsked);
    }

    /// <summary>
    /// Expects a variable name and a value; fewer than two arguments do nothing. The value is true
    /// when the second argument contains "true", so "false" or any other text stores false.
    /// </summary>
    public void SetBoolDataFromDialogue(string[] info)
    {
        if (info.Length < 2) return;

        string variableName = info[0];
        bool variable = info[1].Contains("true");

        if (_boolGameData.ContainsKey(variableName)) _boolGameData[variableName] = variable;
        else _boolGameData.Add(variableName, variable);
    }

    #endregion
    /// <summary>
    /// Quests are stored by their enum name, the same string the quest-completed Yarn function
    /// checks.
    /// </summary>
    public bool DidCompleteQuest(QuestIDs questName) { return _completedQuests.Contains(questName.ToString()); }

    /// <summary>
    /// Random.Range with int bounds yields 0 to 99, so a percentage of 25 succeeds on 0 through 24,
    /// which is 25 of 100 draws. A percentage of 0 never succeeds, and 100 or more always does.
    /// </summary>
    private bool ProcessRandomChance(float percentage) { return Random.Range(0, 100) < percentage; }
    #endregion

    #region Public
    /// <summary>
    /// Absent variables read as 0, which lets counters be incremented without prior initialization.
    /// </summary>
    public int GetIntData(string variableName)
    {
        if (_intGameData.TryGetValue(variableName, out int variable)) return variable;

        return 0;
    }

    /// <summary>
    /// Absent variables read as false.
    /// </summary>
    public bool GetBoolData(string variableName)
    {
        if (_boolGameData.TryGetValue(variableName, out bool variable)) return variable;

        return false;
    }


    /// <summary>
    /// EnemyKilledSaveData is a reference type here, since GetEnemyKilledData can return null, so
    /// editing the fetched entry updates the stored one in place. The slapped flag only ever turns
    /// on; a later non-slap kill does not clear it. Example: 2 slap kills and then 3 other kills
    /// leave timesKilled at 5 and slapped true.
    /// </summary>
    public void KillEnemy(string enemyName, int amount, DeathType deathType)
    {
        if (_enemiesKilled.TryGetValue(enemyName, out EnemyKilledSaveData enemyKilledData))
        {
            enemyKilledData.timesKilled += amount;

            if (deathType == DeathType.Slap) enemyKilledData.slapped = true;
        }
        else
        {
            EnemyKilledSaveData newKilledData = new EnemyKilledSaveData();
            newKilledData.timesKilled = amount;
            if (deathType == DeathType.Slap) newKilledData.slapped = true;

            _enemiesKilled.Add(enemyName, newKilledData);
        }
    }

    /// <summary>
    /// Updates both the per-character tally and the overall characters-killed counter in the int
    /// data, so the two stay in step. Example: killing A twice and B once gives A=2, B=1 and a
    /// total of 3.
    /// </summary>
    public void KillCharacter(string characterName, int amount)
    {
        if (_charactersKilled.ContainsKey(characterName))
            _charactersKilled[characterName] += amount;
        else
            _charactersKilled.Add(characterName, amount);
        
        int totalCharactersKilled = GetIntData(DataUtils.charactersKilledVar);
        totalCharactersKilled += amount;

        SetIntData(DataUtils.charactersKilledVar, totalCharactersKilled);
    }

    public void DiscardItems(int amount)
    {
        int totalDiscardedItems = GetIntData(DataUtils.discardedItemsVar);
        totalDiscardedItems += amount;

        SetIntData(DataUtils.discardedItemsVar, totalDiscardedItems);
    }

    /// <summary>
    /// Completing a quest that is already complete does nothing.
    /// </summary>
    public void CompleteQuest(QuestIDs id)
    {
        string questName = id.ToString();
        
        if (_completedQuests.Contains(questName)) return;

        _completedQuests.Add(questName);
    }

    /// <summary>
    /// Returns true only when the character was not unlocked before; adding a duplicate leaves the
    /// set unchanged.
    /// </summary>
    public bool TryUnlockCharacter(string character)
    {
        bool previouslyUnlocked = _unlockedCharacters.Contains(character);

        _unlockedCharacters.Add(character);
        return !previouslyUnlocked;
    }

    public bool TryUnlockItem(string item)
    {
        bool previouslyUnlocked = _unlockedItems.Contains(item);

        _unlockedItems.Add(item);
        return !previouslyUnlocked;
    }

    public bool IsItemUnlocked(string itemName) { return _unlockedItems.Contains(itemName); }
    /// <summary>
    /// Returns a snapshot array whose order follows the hash set's enumeration, which is not
    /// guaranteed to match unlock order.
    /// </summary>
    public string[] GetUnlockedCharacters()
    {
        string[] unlockedCharacters = new string[_unlockedCharacters.Count];
        _unlockedCharacters.CopyTo(unlockedCharacters);
        return unlockedCharacters;
    }
    /// <summary>
    /// Returns null for enemies never killed, so callers must check before reading its fields.
    /// </summary>
    public EnemyKilledSaveData GetEnemyKilledData(string enemyName)
    {
        if (_enemiesKilled.TryGetValue(enemyName, out EnemyKilledSaveData enemyKilledData))
            return enemyKilledData;

        return null;
    }

    /// <summary>
    /// Creates the entry if it is missing and overwrites it otherwise.
    /// </summary>
    public void SetIntData(string variableName, int variable)
    {
        if (_intGameData.ContainsKey(variableName)) _intGameData[variableName] = variable;
        else _intGameData.Add(variableName, variable);
    }

    public void SetBoolData(string variableName, bool variable)
    {
        if (_boolGameData.ContainsKey(variableName)) _boolGameData[variableName] = variable;
        else _boolGameData.Add(variableName, variable);
    }
    #endregion
    #endregion

    #endregion

    #region Yarn
    /// <summary>
    /// Registers dialogue functions and commands on the runner and ignores a null runner. The
    /// number passed to AddFunction is the count of arguments the dialogue must supply. Functions
    /// that read state do so at call time, so they see current values; the amount and percentage
    /// functions return DataUtils members.
    /// </summary>
    public void InitializeDialogueFunctions(DialogueRunner dialogueRunner)
    {
        if (dialogueRunner == null) return;

        #region Functions
        dialogueRunner.AddFunction(DataUtils.gameIntFunction, 1, delegate (Yarn.Value[] parameters)
        {
            Yarn.Value variableName = parameters[0];
            return GetIntData(variableName.AsString);
        });

        dialogueRunner.AddFunction(DataUtils.gameBoolFunction, 1, delegate (Yarn.Value[] parameters)
        {
            Yarn.Value variableName = parameters[0];
            return GetBoolData(variableName.AsString);
        });

        // Each command routes into a handler above, which receives the command's arguments as
        // strings.
        dialogueRunner.AddCommandHandler(DataUtils.payAntonCommand, PayAnton);
        dialogueRunner.AddCommandHandler(DataUtils.payBronzoCommand, PayBronzo);
        dialogueRunner.AddCommandHandler(DataUtils.resetBronzoCommand, ResetBronzo);
        dialogueRunner.AddCommandHandler(DataUtils.askCliveCommand, AskClive);
        dialogueRunner.AddCommandHandler(DataUtils.setGameBoolCommand, SetBoolDataFromDialogue);

        dialogueRunner.AddFunction(DataUtils.questCompletedFunction, 1, delegate (Yarn.Value[] parameters)
        {
            Yarn.Value questName = parameters[0];
            return _completedQuests.Contains(questName.AsString);
        });

        // Unknown enemies report 0 kills instead of failing.
        dialogueRunner.AddFunction(DataUtils.enemyTimesKilledFunction, 1, delegate (Yarn.Value[] parameters)
        {
            Yarn.Value enemyName = parameters[0];
            if (_enemiesKilled.TryGetValue(enemyName.AsString, out EnemyKilledSaveData enemyKilledData)) return enemyKilledData.timesKilled;

            return 0;
        });

        dialogueRunner.AddFunction(DataUtils.amountToPayAntonFunction, 0, delegate (Yarn.Value[] parameters)
        {
            return DataUtils.amountToPayAnton;
        });
        dialogueRunner.AddFunction(DataUtils.amountToPayBiminiFunction, 0, delegate (Yarn.Value[] parameters)
        {
            return DataUtils.amountToPayBimini;
        });
        dialogueRunner.AddFunction(DataUtils.amountToPayFogsFunction, 0, delegate (Yarn.Value[] parameters)
        {
            return DataUtils.amountToPayFogs;
        });
        dialogueRunner.AddFunction(DataUtils.amountForMordrakeFunction, 0, delegate (Yarn.Value[] parameters)
        {
            return DataUtils.mordrakeUnlockAmount;
        });
        // Unlike the other amount functions, this one takes a number from the dialogue and passes
        // it to DataUtils.AmountToPayBronzo.
        dialogueRunner.AddFunction(DataUtils.amountToPayBronzoFunction, 1, delegate (Yarn.Value[] parameters)
        {
            return DataUtils.AmountToPayBronzo(parameters[0].AsNumber);
        });
        dialogueRunner.AddFunction(DataUtils.amountToUnlockPearlFunction, 0, delegate (Yarn.Value[] parameters)
        {
            return DataUtils.amountCombatsWonForPearl;
        });
        dialogueRunner.AddFunction(DataUtils.percentageForCharacterKillForLongLiverFunction, 0, delegate (Yarn.Value[] parameters)
        {
            return DataUtils.percentageForCharacterKillForLongLiver;
        });
        dialogueRunner.AddFunction(DataUtils.amountToUnlockKleiverFunction, 0, delegate (Yarn.Value[] parameters)
        {
            return DataUtils.amountMusicManKilledForKleiver;
        });
        dialogueRunner.AddFunction(DataUtils.amountToUnlockCranesFunction, 0, delegate (Yarn.Value[] parameters)
        {
            return DataUtils.amountCharactersKilledForCranes;
        });
        dialogueRunner.AddFunction(DataUtils.amountToUnlockRagsFunction, 0, delegate (Yarn.Value[] parameters)
        {
            return DataUtils.amountUngodKilledForRags;
        });
        dialogueRunner.AddFunction(DataUtils.percentageForDiscarditemForSmokeStacksFunction, 0, delegate (Yarn.Value[] parameters)
        {
            return DataUtils.percentageForDiscardItemForSmokeStacks;
        });

        // Takes a percentage from the dialogue and returns a fresh random roll on each call.
        dialogueRunner.AddFunction(DataUtils.randomChanceFunction, 1, delegate (Yarn.Value[] parameters)
        {
            Yarn.Value percentage = parameters[0];
            return ProcessRandomChance(percentage.AsNumber);
        });
        #endregion
    }
    #endregion
}
