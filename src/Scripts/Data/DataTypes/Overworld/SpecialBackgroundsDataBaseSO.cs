/*
 * A ScriptableObject asset holds inspector-filled arrays that pair zone types and boss types with
 * background sprites. Its two overloaded lookups each scan one array and return the first matching
 * sprite, or null when no entry matches.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "new_BackgroundsDB", menuName = "ScriptableObjects/OverworldBG/Backgrounds DB", order = 1)]
public class SpecialBackgroundsDataBaseSO : ScriptableObject
{
    [Header("Zone Data")]
    [SerializeField]
    private ZoneBackgroundData[] _zoneData;

    [Header("Boss Data")]
    [SerializeField]
    private BossBackgroundData[] _bossData;

    [Serializable]
    public class ZoneBackgroundData
    {
        public ZoneType zoneType;
        public Sprite background;
    }

    [Serializable]
    public class BossBackgroundData
    {
        public BossType bossType;
        public Sprite background;
    }

    public Sprite GetBackground(BossType type)
    {
        // The scan is linear, so if a type is listed twice, the later entries are never returned.
        foreach (var pair in _bossData)
        {
            if (pair.bossType == type)
            {
                return pair.background;
            }
        }
        return null;
    }

    /// <summary>
    /// The zone overload works like the boss lookup but reads only the zone array.
    /// </summary>
    public Sprite GetBackground(ZoneType type)
    {
        foreach (var pair in _zoneData)
        {
            if (pair.zoneType == type)
            {
                return pair.background;
            }
        }
        return null;
    }
}
