/*
 * Room snapshot in which identity and layout fields are read-only, while the visibility, access,
 * solved, selection, transition and occupancy flags can be set.
 */
using UnityEngine;

public interface IMinimalRoomData
{
    int RoomID { get; }
    RoomType RoomType { get; }
    int RoomTypeID { get; }
    Vector2Int GridPosition { get; }
    bool IsImportant { get; }
    string RoomPrefabName { get; }
    int[] CloudsIndex { get; }

    bool IsHidden { get; set; }
    bool IsKnown { get; set; }
    bool IsAccessible { get; set; }
    bool HasBeenSolved { get; set; }
    bool IsSelected { get; set; }
    bool InTransition { get; set; }
    bool IsOccupied { get; set; }
}
