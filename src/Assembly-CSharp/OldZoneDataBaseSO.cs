// The zone database as the first overworld (OverworldNewManager, "OW_Scene") reads it: environments, music and
// ambience, and the map room selector of the zone's generated map. A zone's ZoneDataBaseSO converts to it.
using System.Collections.Generic;
using Tools;
using UnityEngine;

[CreateAssetMenu(fileName = "new_OldZoneDB", menuName = "ScriptableObjects/Zone/Old Zone DataBase", order = 1)]
public class OldZoneDataBaseSO : ScriptableObject
{
    [Header("Environments")]
    [OverworldEnvironmentRef] [SerializeField] private string _overworldEnvironment = "";
    [CombatEnvironmentRef] [SerializeField] private string _combatEnvironment = "";

    [Header("Map")]
    [SerializeField] private string _mapRoomSelector = "";

    [Header("Ambience and Music")]
    [FMODUnity.EventRef] [SerializeField] private string _overworldMusicEvent = "";
    [SerializeField] private AmbienceType _restAmbience;
    [SerializeField] private AmbienceType _transitionAmbience = AmbienceType.Z1T;
    [SerializeField] private AmbienceType _combatAmbience = AmbienceType.Z1T;

    /// <summary>
    /// Only the conversion from ZoneDataBaseSO fills this field. For an asset made in the editor it
    /// stays null, and the getter falls through to Resources.Load on each call.
    /// </summary>
    private OverworldEnvironmentHandler _overworldEnvironmentPrefab;

    public string CombatEnvironment => _combatEnvironment;
    public string OverworldMusicEvent => _overworldMusicEvent;
    public AmbienceType RestAmbience => _restAmbience;
    public AmbienceType TransitionAmbience => _transitionAmbience;
    public AmbienceType CombatAmbience => _combatAmbience;

    #region Zone Map
    /// <summary>
    /// First looks up the selector named in _mapRoomSelector. If that lookup gives null, it tries
    /// the default path. The result can still be null when both lookups fail.
    /// </summary>
    public MapRoomSelectorSO GetMapRoomSelector()
    {
        MapRoomSelectorSO selector = LoadedAssetsHandler.TryGetMapRoomSelector(_mapRoomSelector);
        if (selector == null) selector = LoadedAssetsHandler.TryGetMapRoomSelector(DefaultDataPaths.mapRoomSelector);

        return selector;
    }

    /// <summary>
    /// Clears the rooms generated for the previous zone
    /// </summary>
    public void ResetLists()
    {
        // The null-conditional call is needed because GetMapRoomSelector can return null; in that
        // case nothing is cleared.
        GetMapRoomSelector()?.ResetGeneratedRooms();
    }
    #endregion

    #region Environment
    public OverworldEnvironmentHandler GetOverworldEnvironmentPrefab()
    {
        if (_overworldEnvironmentPrefab != null) return _overworldEnvironmentPrefab;

        OverworldEnvironmentHandler prefab = LoadOverworldEnvironmentPrefab(_overworldEnvironment);
        // Falls back to the default environment path when the named prefab is missing or has no
        // OverworldEnvironmentHandler. The result can still be null.
        return prefab != null ? prefab : LoadOverworldEnvironmentPrefab(DefaultDataPaths.overworldEnvironment);
    }

    private static OverworldEnvironmentHandler LoadOverworldEnvironmentPrefab(string prefabName)
    {
        // The cast with "as" gives null when nothing is found at the path or the asset is not a
        // GameObject.
        GameObject prefabObj = Resources.Load(PathUtils.overworldEnvironmentsResPath + "/" + prefabName) as GameObject;
        return prefabObj?.GetComponent<OverworldEnvironmentHandler>();
    }
    #endregion

    #region From Zone DataBase
    /// <summary>
    /// A static cache keyed by zone, so every conversion of the same ZoneDataBaseSO returns one
    /// shared instance. It lives as long as the loaded code does.
    /// </summary>
    private static readonly Dictionary<ZoneDataBaseSO, OldZoneDataBaseSO> _zonesData = new Dictionary<ZoneDataBaseSO, OldZoneDataBaseSO>();

    /// <summary>
    /// The old zone data of a zone database: same environments, music and ambience; the map room selector named as the zone
    /// </summary>
    public static implicit operator OldZoneDataBaseSO(ZoneDataBaseSO zone)
    {
        if (zone == null) return null;
        // A cached entry whose instance has since been destroyed counts as null under Unity's
        // equality. It is then rebuilt, and the new instance overwrites the entry further down.
        if (_zonesData.TryGetValue(zone, out OldZoneDataBaseSO data) && data != null) return data;

        data = CreateInstance<OldZoneDataBaseSO>();
        data.name = zone.name;
        data._combatEnvironment = zone.CombatEnvironment;
        // The selector is looked up under the zone's name. If no selector has that name,
        // GetMapRoomSelector uses the default.
        data._mapRoomSelector = zone.name;
        data._overworldMusicEvent = zone.OverworldMusicEvent;
        data._restAmbience = zone.RestAmbience;
        data._transitionAmbience = zone.TransitionAmbience;
        data._combatAmbience = zone.CombatAmbience;

        // The zone's transition-handler prefab provides the environment, and the
        // OverworldEnvironmentHandler on the same object is cached. If either is missing,
        // _overworldEnvironment is left unset, so GetOverworldEnvironmentPrefab goes through its
        // load-and-fallback path instead.
        OverworldEnvironmentTransitionHandler environment = zone.GetOverworldEnvironmentPrefab();
        if (environment != null) data._overworldEnvironmentPrefab = environment.GetComponent<OverworldEnvironmentHandler>();

        _zonesData[zone] = data;
        return data;
    }
    #endregion
}
