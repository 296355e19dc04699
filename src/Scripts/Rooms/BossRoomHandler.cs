/*
 * Room handler for the boss room. It has a boss portal that sends the boss-combat notification and
 * a zone portal that sends the change-zone notification, both carrying the room's data ID, plus an
 * optional extra item. PopulateRoom fetches the boss bundle and sets both portals' sprites from
 * the background database. PrepareRoom relies on that bundle: it shows only the boss portal until
 * the bundle is defeated, then only the zone portal. It reports Void ambience and the enemy-near
 * state.
 */
using UnityEngine;
using static Tools.NtfUtils;
using Tools;

public class BossRoomHandler : BaseRoomHandler
{
    [Header("References")]
    [SerializeField] private SpecialBackgroundsDataBaseSO _backgrounds;

    [Header("RoomItem Locators")]
    [SerializeField] BasicRoomItem _bossPortalSelectable;
    [SerializeField] BasicRoomItem _zonePortalSelectable;
    [SerializeField] BaseRoomItem _extraSelectable;

    [Header("Group Locators")]
    [SerializeField] GameObject _bossPortalHolder;
    [SerializeField] GameObject _zonePortalHolder;

    [Header("Individual Renderers")]
    [SerializeField] SpriteRenderer _bossPortalRenderer;
    [SerializeField] SpriteRenderer _zonePortalRenderer;

    private EnemyCombatBundle _bossBundle;
    private BaseRoomItem[] _allSelectables = null;

    protected override BaseRoomItem[] RoomSelectables
    {
        get {
            if(_allSelectables == null) { GenerateAllSelectables(); }
            return _allSelectables;
        }
    }
    public override bool HasRoomAmbience => true;
    public override AmbienceType AmbienceType => AmbienceType.Void;
    public override OverworldRoomState GetRoomState => OverworldRoomState.EnemyNear;

    protected override void PopulateRoom(IGameCheckData gameData, IMinimalRunInfoData runData, IMinimalZoneInfoData zoneData, int dataID)
    {
        // The extra item is optional, hence the null-conditional call. It receives the game data
        // for its own behaviour.
        _extraSelectable?.SetSpecialBehaviour(gameData);

        // Both portals share this one IntegerReference.
        var iR = new IntegerReference(dataID);

        _bossPortalSelectable.SetClickData(Utils.bossCombatNtf, iR);

        _bossBundle = zoneData.GetBossCombatBundle(dataID);

        _zonePortalSelectable.SetClickData(Utils.changeZoneNtf, iR);

        _bossBundle = zoneData.GetBossCombatBundle(dataID);
        // The boss portal shows the boss type's background, and the zone portal shows the next
        // zone's.
        _bossPortalRenderer.sprite = _backgrounds.GetBackground(_bossBundle.BossType);
        _zonePortalRenderer.sprite = _backgrounds.GetBackground(runData.GetNextZoneType());
    }

    public override void PrepareRoom()
    {
        // There is nothing to toggle until PopulateRoom has stored a bundle.
        if (_bossBundle == null) { return; }

        if (_bossBundle.IsBundleDefeated) {
            _bossPortalHolder.SetActive(false);
            _zonePortalHolder.SetActive(true);
        }
        else {
            _bossPortalHolder.SetActive(true);
            _zonePortalHolder.SetActive(false);
        }
    }

    private void GenerateAllSelectables()
    {
        // The array holds two or three items depending on whether the extra item is assigned, and
        // is built once on first access.
        if(_extraSelectable == null) {
            _allSelectables = new BaseRoomItem[] { _bossPortalSelectable, _zonePortalSelectable };
        }
        else{
            _allSelectables = new BaseRoomItem[] { _bossPortalSelectable, _zonePortalSelectable, _extraSelectable };
        }        
    }
}
