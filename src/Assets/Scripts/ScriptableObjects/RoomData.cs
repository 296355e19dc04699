// A room of a zone's map as the overworld's map (mini map, travel) sees it: its id (the id of its card), type,
// grid position, connections, and whether it is hidden, known, accessible, solved, selected or occupied.
using UnityEngine;

[System.Serializable]
public class RoomData : IMinimalRoomData
{
    /// <summary>
    /// Number of cloud decorations a room's clouds are picked from
    /// </summary>
    private const int CloudVariants = 4;

    private readonly int _roomID;
    private readonly RoomType _roomType;
    private readonly int _roomTypeID;
    private readonly Vector2Int _gridPosition;
    private readonly bool _isImportant;
    private readonly string _roomPrefabName;
    private readonly int[] _connectedRoomIDs;
    private readonly int[] _cloudsIndex;
    private readonly Card _card;
    private bool _hasBeenSolved;

    public int RoomID => _roomID;
    public RoomType RoomType => _roomType;
    public int RoomTypeID => _roomTypeID;
    public Vector2Int GridPosition => _gridPosition;
    public bool IsImportant => _isImportant;
    public string RoomPrefabName => _roomPrefabName;
    public int[] ConnectedRoomIDs => _connectedRoomIDs;
    public int[] CloudsIndex => _cloudsIndex;

    public bool IsHidden { get; set; }
    public bool IsKnown { get; set; }
    public bool IsAccessible { get; set; }
    public bool HasBeenSolved { get => _hasBeenSolved || _card.HasBeenSolved; set => _hasBeenSolved = value; } // solved with its card too
    public bool IsSelected { get; set; }
    public bool InTransition { get; set; }
    public bool IsOccupied { get; set; }

    /// <summary>
    /// The room of a zone's card: the cards lie in a row, each one connected to the previous and the next
    /// </summary>
    public RoomData(Card card, int cardCount)
    {
        _card = card;
        _roomID = card.CardID;
        _roomType = GetRoomType(card.CardType);
        _roomTypeID = card.IDInfo;
        _gridPosition = new Vector2Int(card.CardID, 0);
        _isImportant = card.CardType == CardType.Boss;
        _roomPrefabName = card.RoomPrefabName;

        if (card.CardID <= 0) _connectedRoomIDs = cardCount > 1 ? new int[] { 1 } : new int[0];
        else if (card.CardID >= cardCount - 1) _connectedRoomIDs = new int[] { card.CardID - 1 };
        else _connectedRoomIDs = new int[] { card.CardID - 1, card.CardID + 1 };

        // The same room always gets the same clouds
        System.Random cloudRandom = new System.Random(card.CardID);
        _cloudsIndex = new int[] { cloudRandom.Next(CloudVariants), cloudRandom.Next(CloudVariants) };

        HasBeenSolved = card.HasBeenSolved;
        IsKnown = card.HasBeenSolved;
        IsAccessible = card.HasBeenSolved || card.CardID == 0;
        IsHidden = !IsAccessible;
    }

    private static RoomType GetRoomType(CardType cardType)
    {
        switch (cardType)
        {
            case CardType.Boss: return RoomType.Boss;
            case CardType.EnemyEasy:
            case CardType.EnemyMedium:
            case CardType.EnemyHard: return RoomType.Enemy;
            case CardType.EventShop: return RoomType.Shop;
            case CardType.EventFools: return RoomType.Fools;
            case CardType.EventPrize:
            case CardType.EventMoneyChest: return RoomType.Prize;
            default: return RoomType.Prop;
        }
    }
}
