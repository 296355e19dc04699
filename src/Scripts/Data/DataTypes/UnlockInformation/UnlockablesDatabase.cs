/*
 * Central table of unlockables and of the events that trigger them. InitializeData turns the
 * inspector's connection arrays into lookup dictionaries keyed by osman entity, heaven entity,
 * enemy name and character death type. It also merges the seven unlockable arrays into one
 * dictionary keyed by UnlockableID. All lookups read these dictionaries, so they find nothing
 * until InitializeData has run. A trigger lookup yields an UnlockableID, and GetUnlockableData
 * resolves that id to flags and names for a quest, character, item and achievement.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

[CreateAssetMenu(fileName = "new_UnlockablesDB", menuName = "ScriptableObjects/Game/Unlockables", order = 1)]
public class UnlockablesDatabase : ScriptableObject
{
    [Header("Checks")]
    [EnemyRef]
    [SerializeField]
    private string[] _bossEntities;
    public string[] BossEntities => _bossEntities;

    [CharacterRef]
    [SerializeField]
    private string _nowakEntity;
    public string NowakEntity => _nowakEntity;
    [SerializeField]
    private float _speedrunTime = 3600f;
    public float SpeedrunTime => _speedrunTime;


    [Header("Connections")]
    [SerializeField]
    private EntityUnlockConnection[] _osmanConnections;
    [SerializeField]
    private EntityUnlockConnection[] _heavenConnections;
    [SerializeField]
    private EnemyUnlockConnection[] _enemyConnections;
    [SerializeField]
    private CharacterDeathUnlockConnection[] _characterDeathConnections;

    /// <summary>
    /// Filled by InitializeData from all seven unlockable arrays, so ids must be unique across
    /// every one of them.
    /// </summary>
    private Dictionary<UnlockableID, UnlockableData> _unlockables = new Dictionary<UnlockableID, UnlockableData>();

    private Dictionary<EntityIDs, UnlockableID> _osmanIDs = new Dictionary<EntityIDs, UnlockableID>();
    private Dictionary<EntityIDs, UnlockableID> _heavenIDs = new Dictionary<EntityIDs, UnlockableID>();
    /// <summary>
    /// Keyed by enemy name and holding the whole connection, because the lookup also needs its
    /// death-type requirement.
    /// </summary>
    private Dictionary<string, EnemyUnlockConnection> _enemyIDs = new Dictionary<string, EnemyUnlockConnection>();
    private Dictionary<DeathType, UnlockableID> _characterDeathIDs = new Dictionary<DeathType, UnlockableID>();

    [Header("Unlockables")]
    [SerializeField]
    private UnlockableData[] _characterUnlockableData;
    [SerializeField]
    private UnlockableData[] _npcUnlockableData;
    [SerializeField]
    private UnlockableData[] _zoneUnlockableData;
    [SerializeField]
    private UnlockableData[] _bossUnlockableData;
    [SerializeField]
    private UnlockableData[] _endingsUnlockableData;
    [SerializeField]
    private UnlockableData[] _bossDefeatUnlockableData;
    [SerializeField]
    private UnlockableData[] _miscUnlockableData;

    public void InitializeData()
    {
        //only do this once
        if (_unlockables.Count > 0)
        {
            return;
        }

        // Dictionary.Add throws on a repeated key, so each entity, enemy name, death type and
        // unlockable id may appear only once within its own table.
        foreach (EntityUnlockConnection conn in _osmanConnections)
        {
            _osmanIDs.Add(conn.entityID, conn.unlockID);
        }

        foreach (EntityUnlockConnection conn in _heavenConnections)
        {
            _heavenIDs.Add(conn.entityID, conn.unlockID);
        }

        foreach (EnemyUnlockConnection conn in _enemyConnections)
        {
            _enemyIDs.Add(conn.enemyID, conn);
        }

        foreach (CharacterDeathUnlockConnection conn in _characterDeathConnections)
        {
            _characterDeathIDs.Add(conn.deathType, conn.unlockID);
        }

        foreach (UnlockableData data in _characterUnlockableData)
        {
            _unlockables.Add(data.id, data);
        }

        foreach (UnlockableData data in _npcUnlockableData)
        {
            _unlockables.Add(data.id, data);
        }

        foreach (UnlockableData data in _zoneUnlockableData)
        {
            _unlockables.Add(data.id, data);
        }

        foreach (UnlockableData data in _bossUnlockableData)
        {
            _unlockables.Add(data.id, data);
        }

        foreach (UnlockableData data in _endingsUnlockableData)
        {
            _unlockables.Add(data.id, data);
        }

        foreach (UnlockableData data in _bossDefeatUnlockableData)
        {
            _unlockables.Add(data.id, data);
        }

        foreach (UnlockableData data in _miscUnlockableData)
        {
            _unlockables.Add(data.id, data);
        }
    }

    /// <summary>
    /// Returns null rather than throwing for an id that is in none of the unlockable arrays.
    /// </summary>
    public UnlockableData GetUnlockableData(UnlockableID id)
    {
        if(_unlockables.TryGetValue(id, out UnlockableData value))
        {
            return value;
        }
        return null;
    }

    /// <summary>
    /// Returns false when the entity has no entry, leaving value at the default UnlockableID. The
    /// heaven and death-type lookups behave the same way.
    /// </summary>
    public bool TryGetOsmanUnlockableID(EntityIDs entity, out UnlockableID value)
    {
        if(_osmanIDs.TryGetValue(entity, out value))
        {
            return true;
        }
        return false;
    }

    public bool TryGetHeavenUnlockableID(EntityIDs entity, out UnlockableID value)
    {
        if (_heavenIDs.TryGetValue(entity, out value))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// value is set whenever the enemy is found, even when the method returns false. For example,
    /// an entry with requiresDeathType true returns false for any other death type but still
    /// outputs its unlockID. An enemy that is not found outputs UnlockableID.None.
    /// </summary>
    public bool TryGetEnemyUnlockableID(string enemyName, DeathType deathType, out UnlockableID value)
    {
        if (_enemyIDs.TryGetValue(enemyName, out EnemyUnlockConnection connection))
        {
            value = connection.unlockID;
            return !connection.requiresDeathType || deathType == connection.deathType;
        }
        value = UnlockableID.None;
        return false;
    }

    public bool TryGetCharacterUnlockableID(DeathType deathType, out UnlockableID value)
    {
        if (_characterDeathIDs.TryGetValue(deathType, out value))
        {
            return true;
        }
        return false;
    }
}

/// <summary>
/// Describes what one unlockable grants. Each has flag says whether its paired field applies, and
/// the character and item strings hold asset names.
/// </summary>
[Serializable]
public class UnlockableData
{
    public UnlockableID id;

    public bool hasQuestCompletion;
    public QuestIDs questID;

    public bool hasCharacterUnlock;
    [CharacterRef]
    public string character;

    public bool hasItemUnlock;
    [WearableRef]
    public string item;

    public bool hasAchievementUnlock;
    public Achievement achievementID;

    public UnlockableData()
    {

    }

    /// <summary>
    /// Field-by-field copy of another entry, so later changes to the copy's fields leave the source
    /// unchanged.
    /// </summary>
    public UnlockableData(UnlockableData data)
    {
        id = data.id;
        hasQuestCompletion = data.hasQuestCompletion;
        questID = data.questID;
        hasCharacterUnlock = data.hasCharacterUnlock;
        character = data.character;
        hasItemUnlock = data.hasItemUnlock;
        item = data.item;
        hasAchievementUnlock = data.hasAchievementUnlock;
        achievementID = data.achievementID;
    }
}

/// <summary>
/// Links an entity id to an unlockable; this type is used for both the osman and heaven tables.
/// </summary>
[Serializable]
public class EntityUnlockConnection
{
    public EntityIDs entityID;
    public UnlockableID unlockID;
}

/// <summary>
/// Links an enemy name to an unlockable, optionally limited to one death type.
/// </summary>
[Serializable]
public class EnemyUnlockConnection
{
    [EnemyRef]
    public string enemyID;

    public UnlockableID unlockID;
    public bool requiresDeathType;
    public DeathType deathType;
}

/// <summary>
/// Links a character death type to an unlockable.
/// </summary>
[Serializable]
public class CharacterDeathUnlockConnection
{
    public DeathType deathType;
    public UnlockableID unlockID;
}
