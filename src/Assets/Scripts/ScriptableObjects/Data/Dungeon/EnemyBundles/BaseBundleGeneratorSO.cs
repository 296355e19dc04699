/*
 * Defines the inspector settings shared by enemy bundle generators: dialogue, music, roar, boss
 * type, environment, room prefab and sign icon. Subclasses implement GetEnemyBundle and use the
 * flags to choose between their own value and the caller's.
 */
using FMODUnity;
using UnityEngine;

public abstract class BaseBundleGeneratorSO : ScriptableObject
{
    /// <summary>
    /// Width of the enemy combat grid, and subclasses fit enemy sizes into it.
    /// </summary>
    protected const int SLOTCOUNT = 5;

    [Header("Dialogue Event")]
    [DialogueRef]
    [SerializeField] protected string _preCombatDialogueEventReference = "";
    [SerializeField] protected bool _usesDialogueEvent;

    [Header("Music Event")]
    [EventRef]
    [SerializeField] protected string _musicEventReference = "";

    [Header("Roar Event")]
    [SerializeField] protected RoarData _roarReference;

    [Header("Boss Data")]
    [SerializeField] protected BossType _bossType;

    [Header("Environment Reference")]
    [CombatEnvironmentRef]
    [SerializeField] protected string _specialCombatEnvironment = "";
    [SerializeField] protected bool _usesSpecialEnvironment;

    [Header("Room Prefab Name")]
    [EnemyRoomPrefabsRef]
    [SerializeField] protected string _customRoomPrefab = "";
    [SerializeField] protected bool _usesCustomRoomPrefab;

    [Header("Enemy Bundle Sign Icon")]
    [SerializeField] protected SignType _bundleSignType;

    public BossType BundleBossType => _bossType;

    public abstract EnemyCombatBundle GetEnemyBundle(BundleDifficulty bundleDifficulty, string roomPrefabName);
}

[System.Serializable]
public class RoarData
{
    [EventRef]
    public string roarEvent = "";

    public RoarData(string roar)
    {
        roarEvent = roar;
    }
}
