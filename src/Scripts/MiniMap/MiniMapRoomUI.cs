/*
 * Minimap tile for one room. It mirrors the room data's solved, known, accessible, hidden and
 * selected flags onto sprites, alpha and active state, and a click posts a room-travel
 * notification carrying the room data. The Try methods write a flag to the shared room data and
 * refresh only the matching visual. InitializeRoom must run first, since every other method reads
 * Room.
 */
using FMODUnity;
using UnityEngine;
using Tools;
using static Tools.NtfUtils;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MiniMapRoomUI : MonoBehaviour, IMouseHoverable, IMouseClickable
{
    /// <summary>
    /// Size in UI units of one grid cell; the manager multiplies grid positions by it.
    /// </summary>
    public const int roomUISize = 150;
    
    [Header("Mana UI")]
    [SerializeField] private RectTransform _roomTransform;
    [SerializeField] private Image _roomImage;
    [SerializeField] private Image _roomContentImage;
    [SerializeField] private MiniMapRoomSpritesSO _roomSpriteDB;

    [HeaderAttribute("Audio")]
    [SerializeField] [EventRef] private string _selectRoomEvent = "";

    public RectTransform RoomTransform => _roomTransform;
    public Sprite RoomIconSprite { get; private set; }

    private IMinimalRoomData Room { get; set; }
    /// <summary>
    /// Equals(null) also catches a destroyed Unity object behind the interface.
    /// </summary>
    public bool IsSolved => Room != null && !Room.Equals(null) && Room.HasBeenSolved;
    public bool IsHovering { get; private set; }

    public void InitializeRoom(IMinimalRoomData data, Vector2 anchorLocation)
    {
        Room = data;
        _roomTransform.anchoredPosition = anchorLocation;
        // The solved update must come before the known update, because the known state displays
        // the icon it computes.
        UpdateSolvedState();
        UpdateAccessibleState();
        UpdateKnownState();
        UpdateHiddenState();
    }

    public void SetSelection(bool selected)
    {
        Room.IsSelected = selected;
        // The frame sprite depends on both selection and hover.
        _roomImage.sprite = _roomSpriteDB.GetRoomStateSprite(Room.IsSelected, IsHovering);
    }

    public void TryRecognizeRoom()
    {
        if (Room.IsKnown) { return; }

        Room.IsKnown = true;
        UpdateKnownState();
    }

    public void TryOverlookRoom()
    {
        if (Room.IsKnown == false) { return; }

        Room.IsKnown = false;
        UpdateKnownState();
    }

    public void TryShowRoom()
    {
        if (Room.IsHidden == false) { return; }

        Room.IsHidden = false;
        UpdateHiddenState();
    }

    /// <summary>
    /// Unlike the other Try methods, this one refreshes the active state even when the room was
    /// already hidden.
    /// </summary>
    public void TryHideRoom()
    {
        if(Room.IsHidden == false){ Room.IsHidden = true; }

        UpdateHiddenState();
    }

    public void TrySetRoomAccess()
    {
        if (Room.IsAccessible) { return; }

        Room.IsAccessible = true;
        UpdateAccessibleState();
    }

    public void TryRemoveRoomAccess()
    {
        if (Room.IsAccessible != true){ return; }

        Room.IsAccessible = false;
        UpdateAccessibleState();
    }

    private void UpdateSolvedState()
    {
        RoomIconSprite = _roomSpriteDB.GetRoomIcon(Room.IsImportant, Room.HasBeenSolved, Room.RoomType);
    }
    private void UpdateKnownState()
    {
        _roomContentImage.sprite = Room.IsKnown ? RoomIconSprite : _roomSpriteDB.defaultRoomIcon;
    }
    private void UpdateHiddenState()
    {
        // A hidden room deactivates its whole GameObject, so it also stops receiving pointer
        // events.
        gameObject.SetActive(Room.IsHidden == false);
    }
    private void UpdateAccessibleState()
    {
        var newStateColor = Color.white;
        // Inaccessible rooms are drawn at 70% opacity.
        newStateColor.a = Room.IsAccessible ? 1 : 0.7f;
        _roomImage.color = newStateColor;
        _roomContentImage.color = newStateColor;
    }

    public void OnHovering()
    {
        _roomImage.sprite = _roomSpriteDB.GetRoomStateSprite(Room.IsSelected, IsHovering);
    }

    public void OnEndHovering()
    {
        _roomImage.sprite = _roomSpriteDB.GetRoomStateSprite(Room.IsSelected, IsHovering);
    }

    #region UI FUNCTIONS
    public void OnPointerEnter(PointerEventData eventData)
    {
        IsHovering = true;
        OnHovering();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        IsHovering = false;
        OnEndHovering();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Travel starts only for a room that is accessible, not already selected and not in
        // transition.
        if(Room.IsAccessible && Room.IsSelected != true && Room.InTransition != true) {
            RuntimeManager.PlayOneShot(_selectRoomEvent);

            notifications.PostNotification(Utils.roomtravelNtf, Room);
        }
    }

    #endregion
}
