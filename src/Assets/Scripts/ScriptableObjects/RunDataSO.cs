/*
 * Holds the state of one run: per-zone data, the player's party and items, run-level sets of
 * entities, prizes and shop items, the current zone and card pointers, and a timer. A new run
 * calls InitializeRun and then InitializeDataBase to generate each zone's deck, while a saved run
 * is restored through FillSaveData. Room, card, shop and treasure operations look things up
 * through zoneData[_currentZoneID] and the current card ID, so those two values decide what such
 * calls act on. CurrentZoneDB and CurrentZoneData are cached lazily, UpdateCurrentZone does not
 * refresh them, and ResetZoneData clears them along with the card ID.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "RunData", menuName = "ScriptableObjects/Game/RunData", order = 1)]
public class RunDataSO : ScriptableObject, IRunDialogueData, IMinimalRunInfoData
{
    public RunZoneData[] zoneData;
    public PlayerInGameData playerData;
    public RunInGameData inGameData;
    public HashSet<EntityIDs> entitiesInRun = new HashSet<EntityIDs>();
    private HashSet<string> _prizesInRun = new HashSet<string>();
    private HashSet<string> _shopItemsInRun = new HashSet<string>();

    // Current
    private int _currentZoneID = 0;
    /// <summary>
    /// A value of -1 means no card is selected; ResetZoneData returns it to this value.
    /// </summary>
    private int _currentCardID = -1;
    private float _timer = 0;

    public ZoneLoadingType zoneLoadingType = ZoneLoadingType.MainMenu;

    private ZoneDataBaseSO _currentZoneDB;
    public ZoneDataBaseSO CurrentZoneDB
    {
        get
        {
            // Loads the zone database on first access and reuses it until ResetZoneData clears the
            // cache. The Equals(null) check also catches a destroyed Unity object.
            if (_currentZoneDB == null || _currentZoneDB.Equals(null)) _currentZoneDB = zoneData[_currentZoneID].LoadZoneDB();
            return _currentZoneDB;
        }
    }

    private RunZoneData _currentZoneData;
    public RunZoneData CurrentZoneData
    {
        get
        {
            if (_currentZoneData == null || _currentZoneData.Equals(null)) _currentZoneData = zoneData[_currentZoneID];
            return _currentZoneData;
        }
    }

    private IGameCheckData _gameData;

    #region Observer
    /// <summary>
    /// Becomes false once the zone ID has been advanced past the last zone.
    /// </summary>
    public bool DoesCurrentZoneExist { get { return _currentZoneID < zoneData.Length; } }
    public HashSet<string> PrizesInRun { get { return _prizesInRun; } }
    public HashSet<string> ShopItemsInRun { get { return _shopItemsInRun; } }
    public int CurrentCardID { get { return _currentCardID; } }
    public int CurrentZoneID { get { return _currentZoneID; } }
    public float Timer { get { return _timer; } }
    public IPlayerDialogueData PlayerDialogueData { get { return playerData; } }
    #endregion

    #region Initialization
    /// <summary>
    /// Resets the timer and zone index, replaces the player and in-game data, and builds one
    /// RunZoneData per zone name in the given order before adding the starting characters. The
    /// entity, prize and shop sets and the card ID are not reset here.
    /// </summary>
    public void InitializeRun(IGameCheckData gameData, InitialCharacter[] initialCharacters, string[] zoneDBNames)
    {
       _gameData = gameData;
        _timer = 0;
        _currentZoneID = 0;
        playerData = new PlayerInGameData();
        inGameData = new RunInGameData();

        zoneData = new RunZoneData[zoneDBNames.Length];

        for (int i = 0; i < zoneData.Length; i++)
        {
            zoneData[i] = new RunZoneData(zoneDBNames[i]);
        }        

        SetInitialCharacters(initialCharacters);
    }

    private void SetInitialCharacters(InitialCharacter[] initialCharacters)
    {
        foreach (var initialCharacter in initialCharacters)
        {
            playerData.AddNewCharacter(
                initialCharacter.character,
                initialCharacter.rank,
                initialCharacter.firstAbility,
                initialCharacter.secondAbility,
                initialCharacter.isMainCharacter);

            // Each starting character's entity ID is recorded as present in the run.
            entitiesInRun.Add(initialCharacter.character.characterEntityID);
        }
    }

    /// <summary>
    /// Coroutine that generates the zones one after another. Each deck generation finishes before
    /// the next zone loads, because a yielded IEnumerator runs to completion first.
    /// </summary>
    public IEnumerator InitializeDataBase(IGameCheckData gameDB, ItemPoolDataBaseSO poolDB)
    {   
        foreach (var runZoneData in zoneData)
        {
            ZoneDataBaseSO zoneDB = runZoneData.LoadZoneDB();
            yield return zoneDB.GenerateZoneDeck(this, runZoneData, gameDB, poolDB);
        }        
    }
    
    #endregion

    #region Zone Deck
    /// <summary>
    /// Only advances the index. ResetZoneData has to run afterwards so the cached zone database and
    /// data match the new zone.
    /// </summary>
    public void UpdateCurrentZone()
    {
        _currentZoneID++;
    }

    public void ResetZoneData()
    {
        _currentZoneDB = null;
        _currentZoneData = null;
        _currentCardID = -1;
    }

    /// <summary>
    /// Example: with 3 zones and a current ID of 2, the next ID 3 is out of range and None is
    /// returned. None is also returned when the next zone's database fails to load.
    /// </summary>
    public ZoneType GetNextZoneType()
    {
        int nextZoneID = _currentZoneID + 1;
        if (zoneData.Length > nextZoneID)
        {
            ZoneDataBaseSO zone = zoneData[nextZoneID].LoadZoneDB();
            if (zone != null && !zone.Equals(null)) return zone.ZoneName;
        } 

        return ZoneType.None;
    }
    #endregion

    #region Player
    /// <summary>
    /// Only non-null entries with a negative PartyMemberID add their entity ID to the run set. The
    /// list update itself is handed to the player data.
    /// </summary>
    public void ExchangeCharacters(ExchangeCharacterData[] toThrow, ExchangeCharacterData[] toMaintain)
    {
        for (int i = 0; i < toMaintain.Length; i++)
        {
            if (toMaintain[i] == null || toMaintain[i].PartyMemberID >= 0 || toMaintain[i].PartyMemberID >= 0) continue;

            entitiesInRun.Add(toMaintain[i].Character.characterEntityID);
        }        

        playerData.UpdateCharacterList(toThrow, toMaintain);
    }

    public CharacterInGameData TryRemoveCharacter(CharacterSO character)
    {
        CharacterInGameData characterData = playerData.TryRemoveCharacter(character);

        // CHECKEAR SI SE QUEDO SIN GENTE EN EL EQUIPO
        if (playerData.CharactersInPartyCount <= 0) playerData.SetMainCharacterInParty();

        return characterData;
    }
    #endregion

    #region Core
    #region Observer
    /// <summary>
    /// A missing card at the current ID counts as solved.
    /// </summary>
    public bool IsCurrentCardSolved()
    {
        Card card = zoneData[_currentZoneID].GetCard(_currentCardID);
        if (card == null) return true;

        return card.HasBeenSolved;
    }
    
    public bool IsCurrentCardType(CardType type)
    {
        Card card = zoneData[_currentZoneID].GetCard(_currentCardID);
        if (card == null) return false;

        return card.CardType == type;
    }

    #endregion
    
    /// <summary>
    /// Moves to the new card and at once marks it solved and visited, passing false for
    /// afterCombat.
    /// </summary>
    public void UpdateAndSolveCurrentCardID(int newCardID, bool phisicallySolved)
    {
        _currentCardID = newCardID;
        TrySolveAndVisitCurrentCard(false, phisicallySolved);
    }
    
    #region Room Manipulation
    #region Observer
    /// <summary>
    /// Returns null with no side effects when there is no current card. Otherwise it prepares,
    /// shows and unlocks the room, in that order.
    /// </summary>
    public BaseRoomHandler TryShowCurrentRoom()
    {
        BaseRoomHandler room = GetRoomInstance(_currentCardID);

        if (room == null) return null;

        room.PrepareRoom();
        room.ShowRoom();
        room.UnlockRoom();

        return room;
    }

    public BaseRoomHandler GetCurrentRoomInstance() { return GetRoomInstance(_currentCardID); }
    public IMinimalRoomData GetCurrentRoomData() { return GetRoomData(_currentCardID); }
    private RoomData GetRoomData(int roomID)
    {
        RoomData[] rooms = CurrentZoneData.RoomsData;
        return roomID >= 0 && roomID < rooms.Length ? rooms[roomID] : null;
    }
    /// <summary>
    /// Compares the x+y sums of the grid positions, so equal sums count as forward; e.g. current
    /// (1,2) with sum 3 and target (2,2) with sum 4 is forward. If either room ID is out of range,
    /// it falls back to comparing the IDs.
    /// </summary>
    public bool IsInFoward(int currentRoomID, int targetRoomID) // the target room lies ahead on the map
    {
        RoomData current = GetRoomData(currentRoomID), target = GetRoomData(targetRoomID);
        if (current == null || target == null) return targetRoomID >= currentRoomID;
        return target.GridPosition.x + target.GridPosition.y >= current.GridPosition.x + current.GridPosition.y;
    }
  
    /// <summary>
    /// Rooms are created lazily: the first call instantiates and populates the room and stores it
    /// on the card, and later calls return that same instance. The card is always looked up in the
    /// current zone.
    /// </summary>
    public BaseRoomHandler GetRoomInstance(int cardID)
    {
        Card card = zoneData[_currentZoneID].GetCard(cardID);
        if (card == null) { return null; }

        BaseRoomHandler room = card.RoomInstance;
        if (room == null)
        {
            room = PopulateRoomInstance(card);
        }

        return room;
    }

    /// <summary>
    /// The prefab is chosen by card type and prefab name, and the instance is stored on the card
    /// before it is populated.
    /// </summary>
    private BaseRoomHandler PopulateRoomInstance(Card card)
    {
        BaseRoomHandler room = GameObject.Instantiate<BaseRoomHandler>(LoadedAssetsHandler.GetRoomPrefab(card.CardType, card.RoomPrefabName));
        card.RoomInstance = room;
        card.RoomInstance.FullyPopulateRoom(_gameData, this, zoneData[_currentZoneID], card.IDInfo);

        return card.RoomInstance;
    }
    #endregion
    #endregion

    /// <summary>
    /// Requires a room for the current card, because GetRoomInstance returns null when there is no
    /// card.
    /// </summary>
    public void StartOccupiedLock()
    {
        GetRoomInstance(_currentCardID).LockRoom();
    }

    public void EndOccupiedLock()
    {
        GetRoomInstance(_currentCardID).UnlockRoom();
    }
    #endregion

    #region Zone Card Content
    public void TrySolveAndVisitCurrentCard(bool afterCombat, bool phisicallySolved) { zoneData[_currentZoneID].SolveAndVisitCard(_currentCardID, afterCombat, phisicallySolved); }
    public void JustTrySolveCurrentCard(bool afterCombat, bool phisicallySolved) { zoneData[_currentZoneID].JustTrySolveCard(_currentCardID, afterCombat, phisicallySolved); }
    #endregion

    #region Treasure Chests
    /// <summary>
    /// Missing prize data is ignored. Otherwise the item goes to the player and the treasure is
    /// marked opened.
    /// </summary>
    public void GetPrizeItem(int prizeID)
    {
        PrizeContentData treasure = zoneData[_currentZoneID].GetPrizeData(prizeID);

        if (treasure == null || treasure.Equals(null)) return;

        playerData.AddNewItem(treasure.prize);

        treasure.OpenTreasure();
    }

    public void GetPrizeMoney(int prizeID)
    {
        MoneyChestContentData treasure = zoneData[_currentZoneID].GetMoneyChestData(prizeID);

        playerData.AddCurrency(treasure.money);

        treasure.OpenTreasure();
    }
    #endregion

    #region Shops
    public void BuyShopItem(int shopID, int shopSlot)
    {
        // BuyItem returns null for a sold-out slot, in which case nothing is charged or added.
        ShopItemData shopItemData = zoneData[_currentZoneID].GetShopData(shopID).BuyItem(shopSlot);
        if (shopItemData == null || shopItemData.Equals(null)) return; //SOLD OUT

        int itemPrice = shopItemData.item.shopPrice;

        playerData.RemoveCurrency(itemPrice);
        playerData.AddNewItem(shopItemData.item);
    }
    #endregion

    #region Fools
    public CharacterSO BuyFoolCharacter(int foolsID, int foolSlot)
    {
        FoolData foolData = zoneData[_currentZoneID].GetFoolsData(foolsID).BuyFool(foolSlot);
        if (foolData == null || foolData.Equals(null)) return null; //SOLD OUT

        // The price depends only on the fool's rank. The bought character joins as a non-main
        // character, and its entity ID is added to the run.
        int itemPrice = Tools.FoolsPricesUtils.GetPriceByRank(foolData.rank);

        playerData.RemoveCurrency(itemPrice);
        playerData.AddNewCharacter(foolData.character, foolData.rank, foolData.firstAbility, foolData.secondAbility, false);

        entitiesInRun.Add(foolData.character.characterEntityID);

        return foolData.character;
    }
    #endregion

    #region Flavour Card Events
    /// <summary>
    /// info[0] is the character's name; an unknown name logs an error and hires nobody.
    /// </summary>
    public void TryHireCharacter(string[] info)
    {
        string characterName = info[0];
        CharacterSO addedCompanion = LoadedAssetsHandler.GetCharacter(characterName);
        if (addedCompanion == null || addedCompanion.Equals(null)) { Debug.LogError($"{characterName} does not exists."); return; }

        // Picks two distinct abilities out of 0, 1 and 2 by removing one at random and keeping the
        // other two in order; e.g. removing index 1 leaves [0, 2], giving abilities 0 and 2. The
        // rank comes from the character clamping the current zone's encounter rank.
        List<int> randomizedAbilities = new List<int> { 0, 1, 2 };
        int minRank = CurrentZoneDB.EncounterLevelRank;
        int firstAbilityID = Random.Range(0, randomizedAbilities.Count);
        randomizedAbilities.RemoveAt(firstAbilityID);

        playerData.AddNewCharacter(addedCompanion, addedCompanion.ClampRank(minRank), randomizedAbilities[0], randomizedAbilities[1], false);

        Tools.NtfUtils.notifications.PostNotification(Tools.Utils.updateCharacterVisuals);
    }
    #endregion

    #region Flavour Card Options
    /// <summary>
    /// Disables the room's main selectables for any card type. Only event-free-fool, shop and
    /// flavour cards also mark their NPC as having left, finding it by the card's IDInfo.
    /// </summary>
    public void HideCurrentRoomNPCs(string[] info)
    {
        GetRoomInstance(_currentCardID).DisableAndHideMainSelectables();

        RunZoneData currentZoneData = CurrentZoneData;
        Card currentCard = currentZoneData.GetCard(_currentCardID);
        int npcID = currentCard.IDInfo;

        CardType cardType = currentCard.CardType;
        if (cardType == CardType.EventFreeFool || cardType == CardType.Shop || cardType == CardType.Flavour)
        {
            currentZoneData.GetTalkingEntityData(npcID).EntityLeaves();
        }
    }
    #endregion

    #region Debug Content Changing
    /// <summary>
    /// Scatters the given items into the prizes and shop slots not yet visited, from the current
    /// zone onward. Each item picks a uniformly random slot among all prize and shop slots, so
    /// several items can land in one slot and the later one wins.
    /// </summary>
    public void ChangeUnvisitedItemContent(List<BaseWearableSO> items)
    {
        List<PrizeContentData> availablePrizes = new List<PrizeContentData>();
        List<ShopContentData> availableShops = new List<ShopContentData>();

        for (int i = CurrentZoneID; i < zoneData.Length; i++)
        {
            availablePrizes.AddRange(zoneData[i].GetUnvisitedTreasures());
            availableShops.AddRange(zoneData[i].GetUnvisitedShops());
        }

        int prizeCount = availablePrizes.Count;
        int shopCount = availableShops.Count;

        int itemsPerShop = ShopContentData.MAXITEMS;

        // Each shop counts as MAXITEMS slots, whether or not a slot holds an item.
        int totalContent = prizeCount + shopCount * itemsPerShop;

        if (totalContent <= 0) return;

        foreach (var item in items)
        {
            // Pick random index between 0..totalContent-1
            int index = Random.Range(0, totalContent);

            if (index < prizeCount)
            {
                // Assign to a prize
                availablePrizes[index].prize = item;
            }
            else
            {
                // Convert the index into (shopIndex, itemIndex)
                int shopChoice = (index - prizeCount) / itemsPerShop;
                // Example: with 3 prizes and 4 items per shop, index 9 maps to shop (9-3)/4 = 1
                // and slot (9-3)%4 = 2.
                int itemChoice = (index - prizeCount) % itemsPerShop;

                ShopItemData shopItemData = availableShops[shopChoice].shopItems[itemChoice];
                // Empty shop slots stay empty, so an item drawn for one of them is not placed
                // anywhere.
                if (shopItemData != null)
                {
                    shopItemData.item = item;
                }
            }
        }
    }
    #endregion

    #region Timer
    /// <summary>
    /// Adds the last frame's duration, so calling it once per frame accumulates the elapsed
    /// seconds.
    /// </summary>
    public void IncreaseTimer() { _timer += Time.deltaTime; }
    #endregion

    #region Serialization
    /// <summary>
    /// Takes the zone, player and in-game objects as given and copies the sets from the save. It
    /// also restores the zone index, card ID and timer. The cached zone database and zone data are
    /// not cleared here.
    /// </summary>
    public void FillSaveData(IGameCheckData gameData, RunSaveData data, RunZoneData[] savedZoneData, PlayerInGameData savedPlayerData, RunInGameData savedInGameData)
    {
        _gameData = gameData;
        zoneData = savedZoneData;
        playerData = savedPlayerData;
        inGameData = savedInGameData;
        entitiesInRun = new HashSet<EntityIDs>(data.entitiesInRun);
        _prizesInRun = new HashSet<string>(data.prizesInRun);
        _shopItemsInRun = new HashSet<string>(data.shopItemsInRun);

        _currentZoneID = data.currentZoneID;
        _currentCardID = data.currentCardID;
        _timer = data.timer;
    }
    #endregion
}
