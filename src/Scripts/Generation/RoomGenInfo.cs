/*
 * Holds one generated room's grid position, type and four exit slots, plus data filled in while
 * the map is analysed. Exits[i] belongs to GameMap.directions[i], so the room's exit shape can be
 * turned into a 4-bit value. The distance from the start and the start connection stored on each
 * exit are set through the Try methods. These methods only lower the distance or fill a value that
 * is still unset.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomGenInfo {
    public bool IsImportant { get; private set; }
    public int RoomID { get; private set; }
    public RoomType RoomType { get; private set; }
    public int RoomTypeID { get; private set; }
    public Vector2Int GridPosition { get; private set; }
    public ExitGenInfo[] Exits { get; private set; }

    public int DistanceFromStart { get; private set; }

    /// <summary>
    /// True only for exactly one exit; no exits, or two or more, give false.
    /// </summary>
    public bool IsDeadEnd {
        get {
            bool firstExit = false;
            for(int i = 0; i < Exits.Length; i++) {
                if (Exits[i] != null) {
                    if (firstExit)
                        return false;
                    firstExit = true;
                }
            }

            return firstExit;
        }
    }

    /// <summary>
    /// Returns the index of the only exit that has a start connection. It returns -1 when the
    /// distance is 0 or still unset (-1), or when no exit or more than one exit is marked.
    /// </summary>
    public int GetBottleNeckExit {
        get {
            if (DistanceFromStart < 1)
                return -1;

            int result = -1;
            for(int i = 0; i < Exits.Length; i++) {
                if (Exits[i] != null && Exits[i].startConnectionExit != -1) {
                    if (result != -1)
                        return -1;
                    result = i;
                }
            }

            return result;
        }
    }

    List<int> _connectedRoomIDs = new List<int>();

    public RoomGenInfo(int roomID, int roomTypeCount, Vector2Int position, RoomType roomType, bool hasBigIcon = false) {
        IsImportant = hasBigIcon;
        RoomID = roomID;
        // Stored zero-based: a count of 1 gives ID 0.
        RoomTypeID = roomTypeCount - 1;
        RoomType = roomType;
        GridPosition = position;
        // -1 marks the distance as not yet computed.
        DistanceFromStart = -1;
        Exits = new ExitGenInfo[GameMap.directions.Length];
    }

    public void ChangeRoomTypeID(int newID) {
        RoomTypeID = newID;
    }

    /// <summary>
    /// Only the four exact directions connect, and only into an empty slot. A second connection in
    /// the same direction is ignored, and its room ID is not recorded.
    /// </summary>
    public void TryConnectRoom(RoomGenInfo connection, Vector2Int direction) {
        int dirIndex = GameMap.GetDirectionIndex(direction);
        if(dirIndex >= 0 && Exits[dirIndex] == null) {
            Exits[dirIndex] = new ExitGenInfo(connection);
            _connectedRoomIDs.Add(connection.RoomID);
        }
    }

    /// <summary>
    /// Exit slot i adds 2^i; for example, exits in slots 0 and 3 give 1 + 8 = 9, which is then cast
    /// to RoomDirType.
    /// </summary>
    public RoomDirType GetRoomType() {
        int result = 0;
        int i = 0, multiplier = 1;
        while(i < Exits.Length) {
            if (Exits[i] != null)
                result += multiplier;
            i++;
            multiplier *= 2;
        }

        return (RoomDirType)result;
    }

    /// <summary>
    /// Keeps the shortest distance seen: a stored 5 with neighbour 2 becomes 3, while a stored 2
    /// with neighbour 4 stays 2.
    /// </summary>
    public void TryUpdateDistance(int neighbourDistance) {
        if (DistanceFromStart == -1 || DistanceFromStart > (neighbourDistance+1))
            DistanceFromStart = neighbourDistance + 1;
    }

    /// <summary>
    /// Writes exitConnection only when it is not -1, the exit exists, and the exit has no start
    /// connection yet. Returns true only when a value was written.
    /// </summary>
    public bool TryUpdateStartConnections(int exitID, int exitConnection) { 
        if (exitConnection == -1)
            return false;
        if (Exits[exitID] == null)
            return false;
        if (Exits[exitID].startConnectionExit != -1)
            return false;

        Exits[exitID].startConnectionExit = exitConnection;
        return true;
    }

    /// <summary>
    /// ToArray returns a new array, so callers cannot change the room's own list.
    /// </summary>
    public int[] GetConnectedRoomIDs() {
        return _connectedRoomIDs.ToArray();
    }
}
