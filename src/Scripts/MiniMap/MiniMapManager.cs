/*
 * Builds and drives the scrollable minimap. SetMiniMap creates one room UI per room entry and one
 * connection UI per index pair under a placeholder content, sizes the scroll content to the rooms'
 * bounding box and centres the placeholder in it. MiniMapRoomChangeSelected moves the selection
 * and the character marker, can snap the view, and reveals the neighbours of solved rooms through
 * their connections. Both snap methods are skipped while the drag handlers report a user drag.
 * SetMiniMap must run before the other methods, since they index _mapRooms and _roomConnections.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class MiniMapManager : MonoBehaviour, IMiniCharacterHandler, IBeginDragHandler, IEndDragHandler
{
    [Header("Scroll Rect")]
    [SerializeField] private ScrollRect _scrollRect;
    [SerializeField] private RectTransform _contentPanel;
    [SerializeField] private RectTransform _placeholderContent;
    /// <summary>
    /// Maximum distance the content moves per second when TrySnapMapToCharacterWithSpeed is called
    /// each frame.
    /// </summary>
    [SerializeField] private float _scrollSnapAnchorSpeed = 700;

    [Header("Mini Map Character")]
    [SerializeField] private MiniMapCharacter _miniMapCharacter;

    [Header("Templates")]
    [SerializeField] private MiniMapRoomUI _roomTemplate;
    [SerializeField] private MiniMapConnectionUI _roomConnectionTemplate;

    /// <summary>
    /// Indexed by each room's position in the array passed to SetMiniMap; that index is the room ID
    /// the other methods take.
    /// </summary>
    private MiniMapRoomUI[] _mapRooms;
    private MiniMapConnectionUI[] _roomConnections;

    private bool IsMiniMapDragging { get; set; }
    public void SetMiniMap(IMinimalRoomData[] rooms, Vector2Int[] roomConnections)
    {
        //1. create UI rooms
        var solvedRoomIDs = new HashSet<int>();
        _mapRooms = new MiniMapRoomUI[rooms.Length];
        var extremePositions = Vector2.zero;
        // Bounds start at the origin, so the box always contains (0,0), even when all rooms lie to
        // one side of it.
        var lowerLeftPosition = Vector2.zero;
        var highestRightPosition = Vector2.zero;

        for (int i = 0; i < rooms.Length; i++) {
            if (rooms[i].HasBeenSolved) {
                solvedRoomIDs.Add(i);
            }

            var gridPos = (Vector2)rooms[i].GridPosition;
            // Grid cells are roomUISize (150) units apart, so grid (2,-1) lands at (300,-150).
            var roomPos = gridPos * MiniMapRoomUI.roomUISize;

            var roomUI = Instantiate(_roomTemplate, _placeholderContent);
            roomUI.gameObject.name = "MiniMapRoom_" + i;

            roomUI.InitializeRoom(rooms[i], roomPos);

            _mapRooms[i] = roomUI;
            extremePositions += roomPos;

            if (roomPos.x < lowerLeftPosition.x) { lowerLeftPosition.x = roomPos.x; }
            else if (roomPos.x > highestRightPosition.x) { highestRightPosition.x = roomPos.x; }

            if (roomPos.y < lowerLeftPosition.y) { lowerLeftPosition.y = roomPos.y; }
            else if (roomPos.y > highestRightPosition.y) { highestRightPosition.y = roomPos.y; }
        }

        // One room size is added so the outer rooms fit fully: rooms spanning x -150..300 give a
        // width of 450 + 150 = 600.
        var contentSize = highestRightPosition - lowerLeftPosition + new Vector2(MiniMapRoomUI.roomUISize, MiniMapRoomUI.roomUISize);
        _contentPanel.sizeDelta = contentSize;

        var middlePos = (highestRightPosition - lowerLeftPosition) * 0.5f + lowerLeftPosition;
        // Shifting the placeholder by minus the box midpoint centres the rooms in the content
        // panel; for the span -150..300 the midpoint is 75.
        _placeholderContent.anchoredPosition = -middlePos;

        //2. create UI connections
        _roomConnections = new MiniMapConnectionUI[roomConnections.Length];
        var connectionIndex = 0;

        foreach (var roomConnection in roomConnections) {
            var roomA = roomConnection.x;
            var roomB = roomConnection.y;

            // The connection sits halfway between the two grid cells and is then scaled to UI
            // units: rooms at (0,0) and (1,0) put it at (75,0).
            var roomARelativeSpace = (Vector2)(rooms[roomB].GridPosition - rooms[roomA].GridPosition);
            var connectionPos = roomARelativeSpace * 0.5f + (Vector2)rooms[roomA].GridPosition;
            connectionPos *= MiniMapRoomUI.roomUISize;

            var connectionUI = Instantiate(_roomConnectionTemplate, _placeholderContent);
            connectionUI.gameObject.name = "Connection_" + roomA + "_" + roomB;
            connectionUI.gameObject.SetActive(true);
            connectionUI.InitializeConnection(roomA, roomB, connectionPos);


            _roomConnections[connectionIndex] = connectionUI;

            // A connection touching any room that is already solved starts visible.
            if (solvedRoomIDs.Contains(roomA) || solvedRoomIDs.Contains(roomB)) {
                connectionUI.DiscoverConnection();
            }

            connectionIndex++;
        }

        //3. force mini map character to the front
        _miniMapCharacter.RectTransform.SetAsLastSibling();
    }

    /// <summary>
    /// An oldRoomID below zero means there was no previous selection. The character marker is moved
    /// to the new room directly, with no animation.
    /// </summary>
    public void MiniMapRoomChangeSelected(int newRoomID, int oldRoomID, bool directSnap)
    {
        var newRoomUI = _mapRooms[newRoomID];
        //0. deselect old room
        if (oldRoomID >= 0) {
            var oldRoomUI = _mapRooms[oldRoomID];
            oldRoomUI.SetSelection(false);
        }

        //1. new location updates
        newRoomUI.TryRecognizeRoom();
        newRoomUI.SetSelection(true);

        //2. character location updates
        _miniMapCharacter.RectTransform.anchoredPosition = newRoomUI.RoomTransform.anchoredPosition;
        
        //3. only if changed via meeting a NPC, then snap to room, the jump gimmick changes this from happening
        if (directSnap) { DirectSnapMapToRoom(newRoomID); }

        //4. discover new rooms
        if (newRoomUI.IsSolved) {
            // Only solved rooms open up their neighbours.
            DiscoverConnections(newRoomID);
        }
    }

    /// <summary>
    /// For each connection touching roomID, shows the connection and makes the room at its other
    /// end accessible and visible.
    /// </summary>
    private void DiscoverConnections(int roomID)
    {
        MiniMapRoomUI neighbouringRoom;

        foreach (var connection in _roomConnections) {
            if (connection.RoomA == roomID) {
                neighbouringRoom = _mapRooms[connection.RoomB];
            }
            else if (connection.RoomB == roomID) {
                neighbouringRoom = _mapRooms[connection.RoomA];
            }
            else { continue; }

            connection.DiscoverConnection();

            neighbouringRoom.TrySetRoomAccess();
            neighbouringRoom.TryShowRoom();
        }
    }

    /// <summary>
    /// Reveals every connection and every room at once, without regard to solved state.
    /// </summary>
    public void DebugDiscoverConnections()
    {
        foreach (var connection in _roomConnections) {
            connection.DiscoverConnection();
        }

        foreach (var room in _mapRooms) {
            room.TrySetRoomAccess();
            room.TryShowRoom();
        }
    }

    /// <summary>
    /// Forcing a canvas update first brings layout positions up to date. The content and the room
    /// are both converted into the scroll rect's local space, and the content's anchored position
    /// is set to their difference. The normalized position is then clamped back into 0..1.
    /// </summary>
    public void DirectSnapMapToRoom(int roomID)
    {
        if(IsMiniMapDragging) { return; } //ignore if the user is dragging

        var roomOfInterest = _mapRooms[roomID].RoomTransform;
        Canvas.ForceUpdateCanvases();

        var contentLocation = (Vector2)_scrollRect.transform.InverseTransformPoint(_contentPanel.position);
        var selectedRoomOffset = (Vector2)_scrollRect.transform.InverseTransformPoint(roomOfInterest.position);

        var contentTargetPostion = contentLocation - selectedRoomOffset;

        _contentPanel.anchoredPosition = contentTargetPostion;
        TryNormalizeScrollPosition();
    }
    /// <summary>
    /// Aims at the character marker with the same arithmetic as DirectSnapMapToRoom. Each call
    /// moves at most _scrollSnapAnchorSpeed × deltaTime, e.g. 700 × 0.016 ≈ 11.2 units at 60 fps,
    /// so it must be called repeatedly to arrive. No clamping is done here.
    /// </summary>
    public void TrySnapMapToCharacterWithSpeed()
    {
        if (IsMiniMapDragging) { return; } //ignore if the user is dragging

        var roomOfInterest = _miniMapCharacter.RectTransform;
        Canvas.ForceUpdateCanvases();

        var contentLocation = (Vector2)_scrollRect.transform.InverseTransformPoint(_contentPanel.position);
        var selectedRoomOffset = (Vector2)_scrollRect.transform.InverseTransformPoint(roomOfInterest.position);

        var contentTargetPostion = contentLocation - selectedRoomOffset;

        _contentPanel.anchoredPosition = Vector2.MoveTowards(_contentPanel.anchoredPosition, contentTargetPostion, _scrollSnapAnchorSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Writing normalizedPosition back through the ScrollRect repositions the content, so clamping
    /// both axes keeps it within its scroll range.
    /// </summary>
    private void TryNormalizeScrollPosition()
    {
        var normPos = _scrollRect.normalizedPosition;

        normPos.x = Mathf.Clamp(normPos.x, 0, 1);
        normPos.y = Mathf.Clamp(normPos.y, 0, 1);
     
        _scrollRect.normalizedPosition = normPos;   
    }

    /// <summary>
    /// path lists room IDs, starting with the room the character is in. That first entry is
    /// skipped, so n rooms give n-1 waypoints taken from the rooms' local positions, and path needs
    /// at least one entry.
    /// </summary>
    public Sequence GenerateMiniCharacterMoveSequence(int[] path, float totalTime)
    {
        var waypoints = new Vector3[path.Length - 1];

        for (int i = 1; i < path.Length; i++) {
            waypoints[i-1] = _mapRooms[path[i]].RoomTransform.localPosition;
        }

        return _miniMapCharacter.CreateCharacterMoveSequence(waypoints, totalTime);
    }

    #region DRAG FUNCTIONS

    /// <summary>
    /// While this flag is set, both snap methods return without moving the content.
    /// </summary>
    public void OnBeginDrag(PointerEventData eventData)
    {
        IsMiniMapDragging = true;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        IsMiniMapDragging = false;
    }

    #endregion
}
