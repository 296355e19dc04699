/*
 * Holds one overworld card's identity, type, sign, room prefab, pile position and solved flag. A
 * card is built either from explicit values or from saved data, whose integer fields are cast back
 * to enums. Apart from construction, only TrySolveCard sets the solved flag.
 */
using UnityEngine;

public class Card
{
    private int _cardID;
    private int _idInfo;
    private CardType _cardType;
    private SignType _signType;

    private string _roomPrefab;

    public int CardID
    {
        get { return _cardID; }
    }
    
    public int IDInfo
    {
        get { return _idInfo; }
    }
    
    public CardType CardType
    {
        get { return _cardType; }
    }
    
    public SignType SignIconType
    {
        get { return _signType; }
    }
    
    public string RoomPrefabName
    {
        get { return _roomPrefab; }
    }
    
    public BaseRoomHandler RoomInstance { get; set; }
    
    public bool HasBeenSolved { get; private set; }
    
    public PilePositionType PilePosition { get; private set; }

    public Card(int cardID, int idInfo, CardType cardType, PilePositionType pilePos, SignType signType, string roomPrefab)
    {
        _cardID = cardID;
        _idInfo = idInfo;
        _cardType = cardType;
        PilePosition = pilePos;
        _signType = signType;
        _roomPrefab = roomPrefab;
    }

    public Card(CardSaveData data)
    {
        _cardID = data.cardID;
        _idInfo = data.idInfo;
        _cardType = (CardType)data.cardType;
        _signType = (SignType)data.signType;
        _roomPrefab = data.roomPrefab;
        HasBeenSolved = data.hasBeenSolved;
        PilePosition = (PilePositionType)data.pilePosition;
    }
    
    /// <summary>
    /// A solved card stays solved. A type value from 50 up to but not including 200 marks a combat
    /// card, which is solved only when physically solved after combat; a non-combat card needs a
    /// physical solve not after combat. Example: a combat card with afterCombat false stays
    /// unsolved.
    /// </summary>
    public void TrySolveCard(bool afterCombat, bool phisicallySolved)
    {
        if (HasBeenSolved)
        {
            return;
        }

        int combatTypeStart = 50;
        int combatTypeEnd = 200;
        int type = (int)_cardType;

        bool isCombatCard = type >= combatTypeStart && type < combatTypeEnd;
        HasBeenSolved = phisicallySolved && isCombatCard == afterCombat;
    }

    public void UpdateSignType(SignType newSign)
    {
        _signType = newSign;
    }
}
