// The mini map's room sprites: the room frame for its state (selected, hovered) and the icon of each room type,
// big for important rooms and crossed out once solved; the default icon stands for rooms not known yet.
using UnityEngine;

[CreateAssetMenu(fileName = "new_MiniMapRoomSprites", menuName = "ScriptableObjects/UI/Mini Map Room Sprites", order = 1)]
public class MiniMapRoomSpritesSO : ScriptableObject
{
    [System.Serializable]
    public class RoomIconSprites
    {
        public RoomType roomType;
        public Sprite normalIcon;
        public Sprite solvedIcon;
        public Sprite importantIcon;
        public Sprite importantSolvedIcon;
    }

    [Header("Room State")]
    [SerializeField] private Sprite _defaultRoomSprite;
    [SerializeField] private Sprite _hoveredRoomSprite;
    [SerializeField] private Sprite _selectedRoomSprite;
    [SerializeField] private Sprite _selectedHoveredRoomSprite;

    [Header("Room Icons")]
    public Sprite defaultRoomIcon;
    [SerializeField] private RoomIconSprites[] _roomIcons = new RoomIconSprites[0];

    public Sprite GetRoomStateSprite(bool isSelected, bool isHovering)
    {
        if (isSelected) return isHovering && _selectedHoveredRoomSprite != null ? _selectedHoveredRoomSprite : _selectedRoomSprite;
        return isHovering && _hoveredRoomSprite != null ? _hoveredRoomSprite : _defaultRoomSprite;
    }

    public Sprite GetRoomIcon(bool isImportant, bool hasBeenSolved, RoomType roomType)
    {
        foreach (RoomIconSprites icons in _roomIcons)
        {
            if (icons == null || icons.roomType != roomType) continue;

            Sprite icon = isImportant
                ? (hasBeenSolved ? icons.importantSolvedIcon : icons.importantIcon)
                : (hasBeenSolved ? icons.solvedIcon : icons.normalIcon);

            if (icon == null) icon = hasBeenSolved && icons.solvedIcon != null ? icons.solvedIcon : icons.normalIcon;
            return icon != null ? icon : defaultRoomIcon;
        }

        return defaultRoomIcon;
    }
}
