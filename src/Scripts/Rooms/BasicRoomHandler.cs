/*
 * Room handler for a plain room: it has no room ambience and reports the NPC-near state.
 * Populating gives each BasicRoomItem the room's data ID as its click data.
 */
using Tools;
using static Tools.NtfUtils;
using UnityEngine;

public class BasicRoomHandler : BaseRoomHandler
{
    [Header("RoomItem Locators")]
    [SerializeField] BaseRoomItem[] _selectables;

    protected override BaseRoomItem[] RoomSelectables => _selectables;
    public override bool HasRoomAmbience => false;
    public override AmbienceType AmbienceType => AmbienceType.Secret;
    public override OverworldRoomState GetRoomState => OverworldRoomState.NPCNear;


    protected override void PopulateRoom(IGameCheckData gameData, IMinimalRunInfoData runData, IMinimalZoneInfoData zoneData, int dataID)
    {
        // Items that aren't BasicRoomItem are skipped, and each item gets its own
        // IntegerReference.
        foreach (var item in _selectables) (item as BasicRoomItem)?.SetClickData(new IntegerReference(dataID));
    }
    public override void PrepareRoom() { }

}
