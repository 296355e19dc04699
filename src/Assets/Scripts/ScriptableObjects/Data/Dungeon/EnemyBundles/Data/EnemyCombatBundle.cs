/*
 * Describes one concrete enemy encounter: the enemies with their starting combat slots, plus the
 * dialogue, music, roar, boss, difficulty, environment, room prefab and sign settings that go with
 * it. Bundles are built by generators, copied from another bundle, or rebuilt from save data. The
 * defeated flag is the only state that changes afterwards, and DefeatBundle sets it.
 * EnemyBundleData pairs an enemy asset with the first slot it takes.
 */
using FMODUnity;
using UnityEngine;

[System.Serializable]
public class EnemyCombatBundle
{
    [SerializeField] private EnemyBundleData[] _enemies;

    [EventRef]
    [SerializeField] private string _preCombatDialogueReference = "";

    [SerializeField] private string _musicEventReference = "";

    [SerializeField] private RoarData _roarReference;

    [SerializeField] private BossType _bossType;

    [SerializeField] private string _bundleSpecialEnvironment = "";

    [SerializeField] private bool _isBundleDefeated;

    [SerializeField] private BundleDifficulty _bundleDifficulty;

    [SerializeField] private string _roomPrefabName = "";

    [SerializeField] private SignType _bundleSignType;

    public EnemyBundleData[] Enemies => _enemies;
    public string PreCombatDialogueReference => _preCombatDialogueReference;
    public string MusicEventReference => _musicEventReference;
    public RoarData RoarReference => _roarReference;
    public BossType BossType => _bossType;
    public bool IsBundleDefeated => _isBundleDefeated;
    public BundleDifficulty Difficulty => _bundleDifficulty;
    public string SpecialEnvironment => _bundleSpecialEnvironment;
    public string RoomPrefabName => _roomPrefabName;
    public SignType SignIconType => _bundleSignType;

    /// <summary>
    /// Builds a new, undefeated bundle, and the enemy array is stored as given, not copied.
    /// </summary>
    public EnemyCombatBundle(EnemyBundleData[] enemyList, string dialogueReference, string musicReference, RoarData roarReference, BossType bossType, BundleDifficulty difficulty, string specialEnvironment, string roomPrefabName, SignType signType)
    {
        _enemies = enemyList;
        _preCombatDialogueReference = dialogueReference;
        _musicEventReference = musicReference;
        _roarReference = roarReference;
        _bossType = bossType;
        _isBundleDefeated = false;
        _bundleDifficulty = difficulty;
        _bundleSpecialEnvironment = specialEnvironment;
        _roomPrefabName = roomPrefabName;
        _bundleSignType = signType;
    }

    /// <summary>
    /// Copies another bundle with fresh EnemyBundleData entries, so changes to the copy's entries
    /// leave the source alone. The defeated flag is reset to false, while the RoarData reference is
    /// shared.
    /// </summary>
    public EnemyCombatBundle(EnemyCombatBundle bundle)
    {
        _enemies = new EnemyBundleData[bundle.Enemies.Length];
        for (int i = 0; i < _enemies.Length; i++)
        {
            _enemies[i] = new EnemyBundleData(bundle.Enemies[i]);
        }

        _preCombatDialogueReference = bundle.PreCombatDialogueReference;
        _musicEventReference = bundle.MusicEventReference;
        _roarReference = bundle.RoarReference;
        _bossType = bundle.BossType;
        _isBundleDefeated = false;
        _bundleDifficulty = bundle.Difficulty;
        _bundleSpecialEnvironment = bundle.SpecialEnvironment;
        _roomPrefabName = bundle.RoomPrefabName;
        _bundleSignType = bundle.SignIconType;
    }

    /// <summary>
    /// Rebuilds a bundle from save data, casting stored integers back to BossType and
    /// BundleDifficulty and keeping the saved defeated flag.
    /// </summary>
    public EnemyCombatBundle(EnemyBundleData[] enemyList, EnemyBundleSaveData data)
    {
        _enemies = enemyList;
        // A new RoarData is built from the saved event string instead of reusing an asset
        // reference.
        _roarReference = new RoarData(data.roarEvent);
        _bossType = (BossType)data.vsPresentationType;
        _preCombatDialogueReference = data.dialogueEventReference;
        _musicEventReference = data.musicEventReference;
        _isBundleDefeated = data.isBundleDefeated;
        _bundleDifficulty = (BundleDifficulty)data.bundleDifficulty;
        _bundleSpecialEnvironment = data.bundleSpecialEnvironment;
        _roomPrefabName = data.roomPrefabName;
    }

    public void DefeatBundle()
    {
        _isBundleDefeated = true;
    }
}

[System.Serializable]
public class EnemyBundleData
{
    public EnemySO enemy;
    /// <summary>
    /// Index of the leftmost grid slot this enemy fills, and the generators treat larger enemies as
    /// also filling the slots after it.
    /// </summary>
    public int combatSlot;

    public EnemyBundleData(EnemySO newEnemy, int slot)
    {
        enemy = newEnemy;
        combatSlot = slot;
    }

    public EnemyBundleData(EnemyBundleData data)
    {
        enemy = data.enemy;
        combatSlot = data.combatSlot;
    }
}
