/*
 * Room handler for a single bonfire item with no room ambience and the NPC-near state. Populating
 * wires that item to the open-bonfire notification with no payload.
 */
using UnityEngine;
using static Tools.NtfUtils;
using Tools;

public class BonfireRoomHandler : BaseRoomHandler
{
    [Header("RoomItem Locators")]
    [SerializeField] BasicRoomItem _bonfireSelectable;

    /// <summary>
    /// RoomSelectables builds this one-item array on first read and returns the same array
    /// afterwards.
    /// </summary>
    private BaseRoomItem[] _allSelectables = null;

    protected override BaseRoomItem[] RoomSelectables
    {
        get {
            if (_allSelectables == null) { GenerateAllSelectables(); }
            return _allSelectables;
        }
    }
    public override bool HasRoomAmbience => false;
    public override AmbienceType AmbienceType => AmbienceType.Secret;
    public override OverworldRoomState GetRoomState => OverworldRoomState.NPCNear;

    protected override void PopulateRoom(IGameCheckData gameData, IMinimalRunInfoData runData, IMinimalZoneInfoData zoneData, int dataID)
    {
        _bonfireSelectable.SetClickData(Utils.openBonfireNtf, null);
    }

    public override void PrepareRoom() { }

    private void GenerateAllSelectables()
    {
        _allSelectables = new BaseRoomItem[] { _bonfireSelectable };
    }
}
