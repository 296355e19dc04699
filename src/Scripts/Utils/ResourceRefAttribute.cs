using Tools;
using UnityEngine;

/// <summary>
/// Base class used for loading the class. 
/// </summary>
public abstract class ResourceRefAttribute : PropertyAttribute
{
    /// <summary>
    /// Path is the folder under Assets/Data/Resources. Suffix is the file extension without the
    /// dot.
    /// </summary>
    public abstract string Path { get; }
    public abstract string Suffix { get; }
}

/// <summary>
/// Loads the zone database class
/// </summary>
public class ZoneDataBaseRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            // Joined without adding a separator, so the PathUtils value must not begin with one.
            return "Assets/Data/Resources/" + PathUtils.zoneDBsResPath;
        }
    }
    public override string Suffix
    {
        get
        {
            return "asset";
        }
    }
}

/// <summary>
/// Loads the wearable class
/// </summary>
public class WearableRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            return "Assets/Data/Resources/" + PathUtils.wearablesResPath;
        }
    }
    public override string Suffix
    {
        get
        {
            return "asset";
        }
    }
}

/// <summary>
/// Loads the character class
/// </summary>
public class CharacterRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            return "Assets/Data/Resources/" + PathUtils.charactersResPath;
        }
    }
    public override string Suffix
    {
        get
        {
            return "asset";
        }
    }
}

/// <summary>
/// Gives a reference to the script that loads the battle encounter for a basic battle
/// </summary>
public class BasicEncounterRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            // Both PathUtils parts are joined without adding separators, so any separator between
            // them must come from the values themselves.
            return "Assets/Data/Resources/" + PathUtils.EncounterResPath + PathUtils.BasicEncounterResPath;
        }
    }
    public override string Suffix
    {
        get
        {
            return "asset";
        }
    }
}

/// <summary>
/// Gives a reference to the script that loads the battle encounter for a conditional battle
/// </summary>
public class ConditionEncounterRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            return "Assets/Data/Resources/" + PathUtils.EncounterResPath + PathUtils.ConditionEncounterResPath;
        }
    }
    public override string Suffix
    {
        get
        {
            return "asset";
        }
    }
}

/// <summary>
/// Gives a reference to the script that loads the battle encounter for a free fool battle
/// </summary>
public class FreeFoolEncounterRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            return "Assets/Data/Resources/" + PathUtils.EncounterResPath + PathUtils.FreeFoolEncounterResPath;
        }
    }
    public override string Suffix
    {
        get
        {
            return "asset";
        }
    }
}

/// <summary>
/// Gives a reference to the script that loads a dialogue
/// </summary>
public class DialogueRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            return "Assets/Data/Resources/" + PathUtils.dialoguesResPath;
        }
    }
    public override string Suffix
    {
        get
        {
            return "asset";
        }
    }
}
