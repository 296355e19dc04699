// The data classes' [XRef] attributes for enemies, bundles, speakers, environments and room prefabs:
// each names the Resources folder (and file suffix) its string field points into, as ResourceRefAttribute's do.
using Tools;

/// <summary>
/// Loads the enemy class
/// </summary>
public class EnemyRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            return "Assets/Data/Resources/" + PathUtils.enemiesResPath;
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
/// Loads the enemy bundle class
/// </summary>
public class EnemyBundleRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            return "Assets/Data/Resources/" + PathUtils.enemyBundlesResPath;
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
/// Loads the speaker data of a dialogue
/// </summary>
public class SpeakerDataRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            return "Assets/Data/Resources/" + PathUtils.speakerDataResPath;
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
/// Gives a reference to the overworld environment prefab
/// </summary>
public class OverworldEnvironmentRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            return "Assets/Data/Resources/" + PathUtils.overworldEnvironmentsResPath;
        }
    }
    public override string Suffix
    {
        get
        {
            return "prefab";
        }
    }
}

/// <summary>
/// Gives a reference to the combat environment prefab
/// </summary>
public class CombatEnvironmentRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            return "Assets/Data/Resources/" + PathUtils.combatEnvironmentsResPath;
        }
    }
    public override string Suffix
    {
        get
        {
            return "prefab";
        }
    }
}

/// <summary>
/// Gives a reference to an enemy room prefab
/// </summary>
public class EnemyRoomPrefabsRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            return "Assets/Data/Resources/" + PathUtils.roomsResPath + PathUtils.enemyRoomsResPath;
        }
    }
    public override string Suffix
    {
        get
        {
            return "prefab";
        }
    }
}

/// <summary>
/// Gives a reference to a shop room prefab
/// </summary>
public class ShopRoomPrefabsRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            return "Assets/Data/Resources/" + PathUtils.roomsResPath + PathUtils.shopRoomsResPath;
        }
    }
    public override string Suffix
    {
        get
        {
            return "prefab";
        }
    }
}

/// <summary>
/// Gives a reference to a fools room prefab
/// </summary>
public class FoolsRoomPrefabsRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            return "Assets/Data/Resources/" + PathUtils.roomsResPath + PathUtils.foolsRoomsResPath;
        }
    }
    public override string Suffix
    {
        get
        {
            return "prefab";
        }
    }
}

/// <summary>
/// Gives a reference to a prize room prefab
/// </summary>
public class PrizeRoomPrefabsRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            return "Assets/Data/Resources/" + PathUtils.roomsResPath + PathUtils.prizeRoomsResPath;
        }
    }
    public override string Suffix
    {
        get
        {
            return "prefab";
        }
    }
}

/// <summary>
/// Gives a reference to a money chest room prefab
/// </summary>
public class MoneyChestRoomPrefabsRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            return "Assets/Data/Resources/" + PathUtils.roomsResPath + PathUtils.moneyChestRoomsResPath;
        }
    }
    public override string Suffix
    {
        get
        {
            return "prefab";
        }
    }
}

/// <summary>
/// Gives a reference to an encounter room prefab
/// </summary>
public class EncounterRoomPrefabsRefAttribute : ResourceRefAttribute
{
    public override string Path
    {
        get
        {
            return "Assets/Data/Resources/" + PathUtils.roomsResPath + PathUtils.encounterRoomsResPath;
        }
    }
    public override string Suffix
    {
        get
        {
            return "prefab";
        }
    }
}
