/*
 * Each kind of persistent data (game, run, tutorial, achievements, options, endings, hard-mode
 * unlock) is stored under its own string key in the default ES3 file, with matching save, load and
 * delete methods. Every save wraps the ES3 call in a try that catches only IOException and logs it
 * with the frame count, so callers never learn that a write failed. Loads check KeyExists first
 * and otherwise return a default chosen per key: 0, false, true, 100, an empty set, a new object
 * or null. Game, run and tutorial data each have a separate version integer. Callers read that
 * integer and pass the result as badVersion to the matching Load method, which then deletes the
 * entry instead of reading it.
 */
using System.Collections.Generic;
using System.IO;
using Tools;
using UnityEngine;
using static Tools.Utils;

public static class SaveManager
{
    /// <summary>
    /// If there is no save file at the default path, this copies the old save file there (if it exists)
    /// </summary>
    /// <param name="oldSaveFilePath">The path to the old save file</param>
    public static void MakeSaveFileChecks(string oldSaveFilePath)
    {
        // An existing file at the default path always wins, so a save already there is never
        // overwritten by the old file.
        if (ES3.FileExists()) { return; }
        // If neither file exists the method does nothing.
        if (ES3.FileExists(oldSaveFilePath))
        {
            try
            {
                // The target is the path in ES3Settings.defaultSettings, the same file that every
                // parameterless ES3 call in this class reads and writes.
                ES3.CopyFile(oldSaveFilePath, ES3Settings.defaultSettings.path);
            }
            catch (IOException e)
            {
                // Only IOException is caught; the failure is logged and not rethrown, so the
                // method returns normally either way.
                Debug.Log($"{Time.frameCount}. exception: {e.Message}");
            }
        }
    }

    #region GameSaveData
    /// <summary>
    /// Updates the game save data version inside the savefile
    /// </summary>
    /// <param name="game">The game's save data system version</param>
    public static void UpdateGameVersionSaveData(int game)
    {
        try
        {
            // The version numbers live in the same file as the data they describe, so deleting the
            // file also resets them to the 0 fallback of the Load...Version methods.
            ES3.Save("GameSaveDataVersion", game);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }

    /// <summary>
    /// Updates the run save data version inside the savefile
    /// </summary>
    /// <param name="run">The run's save data system version</param>
    public static void UpdateRunVersionSaveData(int run)
    {
        try
        {
            ES3.Save("RunSaveDataVersion", run);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }
    /// <summary>
    /// Updates the tutorial save data version inside the savefile
    /// </summary>
    /// <param name="tutorial">The tutorial's save data system version</param>
    public static void UpdateTutorialVersionSaveData(int tutorial)
    {
        try
        {
            ES3.Save("TutorialSaveDataVersion", tutorial);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }

    /// <summary>
    /// Returns 0 when no version was ever written, so a file written before the version keys
    /// existed reads as version 0.
    /// </summary>
    public static int LoadGameSaveDataVersion()
    {
        if (ES3.KeyExists("GameSaveDataVersion"))
        {
            return ES3.Load<int>("GameSaveDataVersion");
        }
        return 0;
    }
    public static int LoadRunSaveDataVersion()
    {
        if (ES3.KeyExists("RunSaveDataVersion"))
        {
            return ES3.Load<int>("RunSaveDataVersion");
        }
        return 0;
    }
    public static int LoadTutorialSaveDataVersion()
    {
        if (ES3.KeyExists("TutorialSaveDataVersion"))
        {
            return ES3.Load<int>("TutorialSaveDataVersion");
        }
        return 0;
    }

    /// <summary>
    /// Saves the game data, including max HP, max Corruption and active jobs among other things.
    /// </summary>
    /// <param name="gameData">The game data to save</param>
    public static void FullSaveGameData(InGameDataSO gameData)
    {
        // The GameSaveData is built before the try block, so an exception thrown while converting
        // gameData is not caught here.
        GameSaveData newGameData = new GameSaveData(gameData);
        try
        {
            ES3.Save("GameSaveData", newGameData);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
        return;
    }
    /// <summary>
    /// Loads the game's save data if it has it. Otherwise, it gets the default values.
    /// </summary>
    /// <param name="badVersion">Whether the saved data is from an old version, in which case it gets deleted</param>
    public static GameSaveData LoadGameData(bool badVersion)
    {
        // On a bad version the stored entry is deleted and never deserialized, so an incompatible
        // older format cannot reach ES3.Load.
        if (badVersion)
        {
            DeleteGameSaveData();
            Debug.LogError($"Game save data is old and the new system does not load it. Don't worry, this is not an error ;)");
            return new GameSaveData();
        }


        if (ES3.KeyExists("GameSaveData"))
        {
            // Exceptions from ES3.Load are not caught here and propagate to the caller.
            return ES3.Load<GameSaveData>("GameSaveData");
        }
        return new GameSaveData();
    }
    /// <summary>
    /// Gives the same default object that LoadGameData falls back to, without touching the file.
    /// </summary>
    public static GameSaveData GetNewGameData()
    {
        return new GameSaveData();
    }
    public static void DeleteGameSaveData()
    {
        ES3.DeleteKey("GameSaveData");
    }
    #endregion

    #region RunSaveData
    /// <summary>
    /// Saves the character objects (this is only HP and Corruption values), current run state (if not all 4 of them have been defeated) and location.
    /// </summary>
    /// <param name="runData">The run data to save</param>
    public static void FullSaveRunData(RunDataSO runData)
    {
        // A null runData returns without writing, so any previously saved RunSaveData entry stays
        // as it was.
        if (runData == null || runData.Equals(null)) { return; }
        RunSaveData newRunData = new RunSaveData(runData);
        try
        {
            ES3.Save("RunSaveData", newRunData);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
        return;
    }
    /// <summary>
    /// Loads the run's save data if it has it. Otherwise, it returns null.
    /// </summary>
    /// <param name="badVersion">Whether the saved data is from an old version, in which case it gets deleted</param>
    public static RunSaveData LoadRunData(bool badVersion)
    {
        // Unlike game data, a rejected run version yields null rather than a default object.
        if (badVersion)
        {
            DeleteRunSaveData();
            Debug.LogError($"Run savefile is old and the new system does not load it. Don't worry, this is not an error ;)");
            return null;
        }


        if (ES3.KeyExists("RunSaveData"))
        {
            return ES3.Load<RunSaveData>("RunSaveData");
        }
        // Null therefore means either that no run was saved or that the saved run was discarded by
        // the version check; callers must handle both.
        return null;
    }
    public static void DeleteRunSaveData()
    {
        ES3.DeleteKey("RunSaveData");
    }
    #endregion

    #region TutorialSaveData
    /// <summary>
    /// Saves the tutorial objects data, informating if they all have been triggered
    /// </summary>
    /// <param name="tutorialData">The tutorial data to save</param>
    public static void FullSaveTutorialData(MainTutorialDataSO tutorialData)
    {
        // Same guard as FullSaveRunData: a null argument leaves the stored entry untouched.
        if (tutorialData == null || tutorialData.Equals(null))
        {
            return;
        }
        TutorialSaveData newTutorialData = new(tutorialData);
        try
        {
            ES3.Save("TutorialSaveData", newTutorialData);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
        return;
    }
    /// <summary>
    /// Loads the tutorial's save data if it has it. Otherwise, it gets nothing (and the manager would then load the base game data
    /// comparing it to its SO instance for first iteration).
    /// </summary>
    public static TutorialSaveData LoadTutorialData(bool badVersion)
    {
        if (badVersion)
        {
            DeleteTutorialSaveData();
            Debug.LogError($"Tutorial savefile is old and the new system does not load it. Don't worry, this is not an error ;)");
            return null;
        }

        // As with runs, null is returned both for a missing key and for a rejected version.
        if (ES3.KeyExists("TutorialSaveData"))
        {
            return ES3.Load<TutorialSaveData>("TutorialSaveData");
        }
        return null;
    }
    public static void DeleteTutorialSaveData()
    {
        ES3.DeleteKey("TutorialSaveData");
    }

    public static void SaveOWTutorialSaveData(HashSet<int> tutorialIDs)
    {
        // A null set leaves the stored IDs unchanged rather than clearing them.
        if (tutorialIDs == null) { return; }
        // The set is copied into an array of exactly Count elements for storage; element order
        // does not matter because loading rebuilds a set.
        int[] ids = new int[tutorialIDs.Count];
        tutorialIDs.CopyTo(ids);
        try
        {
            ES3.Save("OverworldTutorialSaveData", ids);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }
    public static HashSet<int> LoadOWTutorialSaveData()
    {
        if (ES3.KeyExists("OverworldTutorialSaveData"))
        {
            // Rebuilding through the HashSet constructor drops any duplicate IDs in the stored
            // array.
            HashSet<int> tutorialIDs = new(ES3.Load<int[]>("OverworldTutorialSaveData"));
            return tutorialIDs;
        }
        // An empty set rather than null, so callers can call Contains or Add on the result
        // directly.
        return new HashSet<int>();
    }
    public static void DeleteOWTutorialSaveData()
    {
        ES3.DeleteKey("OverworldTutorialSaveData");
    }

    /// <summary>
    /// Saves the first tutorial state, whether it has been played or not
    /// </summary>
    /// <param name="state">The state of the tutorial</param>
    public static void SaveFirstTutorialState(bool state)
    {
        try
        {
            ES3.Save("FirstTutorialState", state);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }
    /// <summary>
    /// Loads the first tutorial state
    /// </summary>
    /// <returns>The tutorial state. False if no savedata</returns>
    public static bool LoadFirstTutorialState()
    {
        if (ES3.KeyExists("FirstTutorialState"))
        {
            return ES3.Load<bool>("FirstTutorialState");
        }
        return false;
    }
    #endregion

    #region AchievementSaveData
    /// <summary>
    /// Saves the achievements ids
    /// </summary>
    /// <param name="achievements">The achievements ids to save</param>
    public static void SaveAchievementsSaveData(HashSet<int> achievements)
    {
        // A null set returns early and keeps the stored achievements; an empty set overwrites them
        // with an empty array.
        if (achievements == null)
        {
            return;
        }

        int[] ids = new int[achievements.Count];
        achievements.CopyTo(ids);
        try
        {
            ES3.Save("AchievementsSaveData", ids);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }
    public static HashSet<int> LoadAchievementsSaveData()
    {
        if (ES3.KeyExists("AchievementsSaveData"))
        {
            HashSet<int> achievementIDs = new HashSet<int>(ES3.Load<int[]>("AchievementsSaveData"));
            return achievementIDs;
        }
        return new HashSet<int>();
    }
    public static void DeleteAchievementsSaveData()
    {
        ES3.DeleteKey("AchievementsSaveData");
        // The FreshCharactersSaveData, FreshItemsSaveData and FreshHardModeSaveData keys are not
        // removed by this method.
        ES3.DeleteKey("FreshAchievementsSaveData");
    }
    /// <summary>
    /// Uses the same storage scheme as the integer sets: a string array on disk, rebuilt into a set
    /// on load.
    /// </summary>
    public static void SaveFreshCharactersSaveData(HashSet<string> characters)
    {
        if (characters == null)
        {
            return;
        }

        string[] chars = new string[characters.Count];
        characters.CopyTo(chars);
        try
        {
            ES3.Save("FreshCharactersSaveData", chars);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }
    public static HashSet<string> LoadFreshCharactersSaveData()
    {
        if (ES3.KeyExists("FreshCharactersSaveData"))
        {
            HashSet<string> unlockedChars = new HashSet<string>(ES3.Load<string[]>("FreshCharactersSaveData"));
            return unlockedChars;
        }
        return new HashSet<string>();
    }
    public static void SaveFreshItemsSaveData(HashSet<string> items)
    {
        if (items == null)
        {
            return;
        }

        string[] fItems = new string[items.Count];
        items.CopyTo(fItems);
        try
        {
            ES3.Save("FreshItemsSaveData", fItems);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }
    public static HashSet<string> LoadFreshItemsSaveData()
    {
        if (ES3.KeyExists("FreshItemsSaveData"))
        {
            HashSet<string> unlockedItems = new HashSet<string>(ES3.Load<string[]>("FreshItemsSaveData"));
            return unlockedItems;
        }
        return new HashSet<string>();
    }
    /// <summary>
    /// A single flag stored as given; it is read back as false when never saved.
    /// </summary>
    public static void SaveFreshHardModeSaveData(bool hardMode)
    {
        try
        {
            ES3.Save("FreshHardModeSaveData", hardMode);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }
    public static bool LoadFreshHardModeSaveData()
    {
        if (ES3.KeyExists("FreshHardModeSaveData"))
        {
            return ES3.Load<bool>("FreshHardModeSaveData");
        }
        return false;
    }
    #endregion

    #region OptionsSaveData
    /// <summary>
    /// The value is stored as given with no clamping, so an out-of-range percentage is read back
    /// unchanged.
    /// </summary>
    public static void UpdateOptionsMusicSaveData(int percentage)
    {
        try
        {
            ES3.Save("OptionsMusicSaveData", percentage);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }
    public static int LoadOptionsMusicSaveData()
    {
        if (ES3.KeyExists("OptionsMusicSaveData"))
        {
            return ES3.Load<int>("OptionsMusicSaveData");
        }
        // When nothing has been saved, volume defaults to 100; the sound and ambience loaders
        // below use the same default.
        return 100;
    }

    public static void UpdateOptionsSoundSaveData(int percentage)
    {
        try
        {
            ES3.Save("OptionsSoundSaveData", percentage);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }
    public static int LoadOptionsSoundSaveData()
    {
        if (ES3.KeyExists("OptionsSoundSaveData"))
        {
            return ES3.Load<int>("OptionsSoundSaveData");
        }
        return 100;
    }

    public static void UpdateOptionsAmbienceSaveData(int percentage)
    {
        try
        {
            ES3.Save("OptionsAmbienceSaveData", percentage);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }
    public static int LoadOptionsAmbienceSaveData()
    {
        if (ES3.KeyExists("OptionsAmbienceSaveData"))
        {
            return ES3.Load<int>("OptionsAmbienceSaveData");
        }
        return 100;
    }

    public static void UpdateOptionsTimerSaveData(bool enabled)
    {
        try
        {
            ES3.Save("OptionsTimerSaveData", enabled);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }
    public static bool LoadOptionsTimerSaveData()
    {
        if (ES3.KeyExists("OptionsTimerSaveData"))
        {
            return ES3.Load<bool>("OptionsTimerSaveData");
        }
        // The timer option defaults to off, while hard mode and attack animations default to on.
        return false;
    }

    public static void UpdateOptionsHardModeSaveData(bool enabled)
    {
        try
        {
            ES3.Save("OptionsHardModeSaveData", enabled);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }
    public static bool LoadOptionsHardModeSaveData()
    {
        if (ES3.KeyExists("OptionsHardModeSaveData"))
        {
            return ES3.Load<bool>("OptionsHardModeSaveData");
        }
        return true;
    }

    public static void UpdateOptionsAttackAnimationsSaveData(bool enabled)
    {
        try
        {
            ES3.Save("OptionsAttackAnimationsSaveData", enabled);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }
    public static bool LoadOptionsAttackAnimationsSaveData()
    {
        if (ES3.KeyExists("OptionsAttackAnimationsSaveData"))
        {
            return ES3.Load<bool>("OptionsAttackAnimationsSaveData");
        }
        return true;
    }
    #endregion

    #region IntroCinematic
    public static void SaveHasSeenIntroData(bool seen)
    {
        try
        {
            ES3.Save("HasSeenIntroCinematic", seen);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }
    public static bool LoadHasSeenIntroData()
    {
        if (ES3.KeyExists("HasSeenIntroCinematic"))
        {
            return ES3.Load<bool>("HasSeenIntroCinematic");
        }
        return false;
    }
    #endregion

    #region Endings
    public static void SaveBadEasyEndingExperience(bool state)
    {
        try
        {
            ES3.Save("BadEasyEndingExperience", state);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }
    public static bool LoadBadEasyEndingExperience()
    {
        if (ES3.KeyExists("BadEasyEndingExperience"))
        {
            bool state = ES3.Load<bool>("BadEasyEndingExperience");
            return state;
        }
        return false;
    }

    public static void SaveGoodEasyEndingState(GoodEasyEndingState state)
    {
        try
        {
            // The enum is stored as its integer value, so the meaning of a saved file depends on
            // the numbering of GoodEasyEndingState members; renumbering them would change how
            // existing saves read.
            ES3.Save("GoodEasyEndingState", (int)state);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
    }
    public static GoodEasyEndingState LoadGoodEasyEndingState()
    {
        if (ES3.KeyExists("GoodEasyEndingState"))
        {
            int state = ES3.Load<int>("GoodEasyEndingState");
            // The int is cast back without checking that it names a defined member, so an unknown
            // number becomes an unnamed enum value.
            return (GoodEasyEndingState)state;
        }
        return GoodEasyEndingState.NoState;
    }
    #endregion

    #region UnlockHardMode
    /// <summary>
    /// Always leaves HardModeUnlocked set to true, and returns true only when this call changed it
    /// from missing or false. Example: the first call finds no key, saves true and returns true; a
    /// later call loads true, saves true again and returns false.
    /// </summary>
    public static bool TryUnlockHardMode()
    {
        if (!ES3.KeyExists("HardModeUnlocked"))
        {
            try
            {
                ES3.Save("HardModeUnlocked", true);
            }
            catch (IOException e)
            {
                Debug.Log($"{Time.frameCount}. exception: {e.Message}");
            }
            // Returns true even if the save threw, because the catch only logs.
            return true;
        }
        // This load sits outside any try, so a key holding a non-bool value throws here.
        bool state = ES3.Load<bool>("HardModeUnlocked");
        try
        {
            ES3.Save("HardModeUnlocked", true);
        }
        catch (IOException e)
        {
            Debug.Log($"{Time.frameCount}. exception: {e.Message}");
        }
        return !state;
    }
    public static bool LoadHardModeState()
    {
        if (ES3.KeyExists("HardModeUnlocked"))
        {
            return ES3.Load<bool>("HardModeUnlocked");
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Removes only the game, run and achievements keys; tutorial, option, version, ending, intro
    /// and hard-mode keys stay in the file.
    /// </summary>
    public static void DeleteAllSaveData()
    {
        if (ES3.KeyExists("GameSaveData"))
        {
            ES3.DeleteKey("GameSaveData");
        }
        if (ES3.KeyExists("RunSaveData"))
        {
            ES3.DeleteKey("RunSaveData");
        }
        if (ES3.KeyExists("AchievementsSaveData"))
        {
            ES3.DeleteKey("AchievementsSaveData");
        }
    }

    public static void FullDeleteFile()
    {
        // Removes the whole default file, including every key and version number written by this
        // class.
        ES3.DeleteFile();
    }
}
