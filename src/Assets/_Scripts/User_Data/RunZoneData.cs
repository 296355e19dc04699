/*
 * Holds the per-run state of one zone: its cards, the piles built from them, and lists of enemy,
 * boss, shop, fools, prize, talking-entity and money-chest data. Cards point into these lists
 * through their IDInfo index and their CardType, so list positions must stay stable once cards
 * refer to them. A zone is either built empty from a zone name and filled through the Add methods
 * and SetZonePiles, or rebuilt from a ZoneDeckSaveData by resolving asset path names through
 * LoadedAssetsHandler. Map views (RoomsData, RoomConnections) are derived from the card list on
 * demand, and SolveAndVisitCard ties solving a card to marking its linked content as visited.
 */
using UnityEngine;
using System.Collections.Generic;
public class RunZoneData : IMinimalZoneInfoData
{
    private string _zoneDBName = "";
    private List<EnemyCombatBundle> _zoneEnemyBundles = new();
    private List<EnemyCombatBundle> _zoneBossBundles= new();
    private List<ShopContentData> _zoneShopData = new();
    private List<FoolsContentData> _zoneFoolsData = new();
    private List<PrizeContentData> _zonePrizeData = new();
    private List<TalkingEntityContentData> _zoneTalkingEntityData = new();
    private List<MoneyChestContentData> _zoneMoneyChestData = new();
    
    /// <summary>
    /// A card's position in this list is its ID: GetCard, pile rebuilding and RoomsData all index
    /// it directly.
    /// </summary>
    private List<Card> _zoneCards = new();
    private Pile[] _zonePiles;
    public string ZoneDBName => _zoneDBName;
    /// <summary>
    /// Each read allocates a fresh copy, so callers cannot add or remove cards through it;
    /// ZonePiles, in contrast, hands out the stored array itself.
    /// </summary>
    public Card[] ZoneCards => _zoneCards.ToArray();
    public Pile[] ZonePiles => _zonePiles;
    public int CardCount => _zoneCards.Count;
    public ShopContentData[] ShopDataArray => _zoneShopData.ToArray();
    public FoolsContentData[] FoolsDataArray => _zoneFoolsData.ToArray();
    public EnemyCombatBundle[] EnemyBundleArray => _zoneEnemyBundles.ToArray();
    public EnemyCombatBundle[] BossBundleArray => _zoneBossBundles.ToArray();
    public PrizeContentData[] PrizeDataArray => _zonePrizeData.ToArray();
    public TalkingEntityContentData[] TalkingEntityDataArray => _zoneTalkingEntityData.ToArray();
    public MoneyChestContentData[] MoneyChestDataArray => _zoneMoneyChestData.ToArray();
    private RoomData[] _roomsData;
    /// <summary>
    /// Cached; rebuilt only when the cached length no longer matches the card count, e.g. after
    /// AddCard raises 10 cards to 11, and the rebuild replaces every earlier RoomData instance.
    /// Each room also receives the total room count.
    /// </summary>
    public RoomData[] RoomsData // The map's rooms, one a card (a room's ID is its card's ID)
    {
        get
        {
            if (_roomsData == null || _roomsData.Length != _zoneCards.Count)
            {
                _roomsData = new RoomData[_zoneCards.Count];
                for (int i = 0; i < _roomsData.Length; i++) _roomsData[i] = new RoomData(_zoneCards[i], _roomsData.Length);
            }
            return _roomsData;
        }
    }
    /// <summary>
    /// Rebuilt on every read. A link is kept only from its lower-numbered end: if room 2 lists 5
    /// and room 5 lists 2, only (2, 5) is added, and a room listing itself is dropped.
    /// </summary>
    public Vector2Int[] RoomConnections // Each pair of connected rooms once, as (room A, room B)
    {
        get
        {
            List<Vector2Int> connections = new List<Vector2Int>();
            foreach (RoomData room in RoomsData)
            {
                foreach (int connectedID in room.ConnectedRoomIDs)
                {
                    if (connectedID > room.RoomID) connections.Add(new Vector2Int(room.RoomID, connectedID));
                }
            }
            return connections.ToArray();
        }
    }

    /// <summary>
    /// Leaves every list empty and _zonePiles null until SetZonePiles is called.
    /// </summary>
    public RunZoneData(string zoneDB)
    {
        _zoneDBName = zoneDB;
    }
    public RunZoneData(ZoneDeckSaveData data)
    {
        _zoneDBName = data.zoneDBName;

        // Cards are restored first because the pile step below looks them up by index.
        foreach (CardSaveData cardSaveData in data.zoneCards)
        {
            _zoneCards.Add(new Card(cardSaveData));
        }

        _zonePiles = new Pile[data.zonePiles.Length];
        int totalCardLength = _zoneCards.Count;

        for (int i = 0; i < _zonePiles.Length; i++)
        {
            List<Card> piledCards = new List<Card>();
            foreach (int cardId in data.zonePiles[i].cardIDs)
            {
                // Pile entries whose index falls outside the restored card list are skipped
                // silently, so a pile can come back shorter than it was saved.
                if (cardId >= 0 && cardId < totalCardLength)
                {
                    piledCards.Add(_zoneCards[cardId]);
                }

            }


            _zonePiles[i] = new Pile(piledCards.ToArray());
        }

        foreach (EnemyBundleSaveData bundle in data.zoneEnemyBundles)
        {
            List<EnemyBundleData> enemyBundles = new();
            // Path names and combat slots are paired by index; the loop stops at the shorter
            // array, and enemies the asset handler cannot find are left out of the bundle.
            for (int i = 0; i < bundle.enemyPathNames.Length && i < bundle.enemycombatSlots.Length; i++)
            {
                EnemySO loadedEnemy = LoadedAssetsHandler.GetEnemy(bundle.enemyPathNames[i]);
                if(loadedEnemy != null)
                {
                    enemyBundles.Add(new EnemyBundleData(loadedEnemy, bundle.enemycombatSlots[i]));

                }
            }

            // A bundle with no loaded enemy is not added, which moves every later bundle down one
            // index relative to the saved order.
            if(enemyBundles.Count > 0)
            {
                _zoneEnemyBundles.Add(new EnemyCombatBundle(enemyBundles.ToArray(), bundle));

            }
        }
        foreach (EnemyBundleSaveData bundle in data.zoneBossBundles)
        {
            List<EnemyBundleData> enemyBundles = new List<EnemyBundleData>();
            for (int i = 0; i < bundle.enemyPathNames.Length && i<bundle.enemycombatSlots.Length; i++)
            {
                EnemySO loadedEnemy = LoadedAssetsHandler.GetEnemy(bundle.enemyPathNames[i]);
                if (loadedEnemy != null)
                {
                    enemyBundles.Add(new EnemyBundleData(loadedEnemy, bundle.enemycombatSlots[i]));

                }
            }
            if (enemyBundles.Count > 0)
            {
                _zoneBossBundles.Add(new EnemyCombatBundle(enemyBundles.ToArray(), bundle));

            }
        }

        foreach(ShopSaveData shopData in data.zoneShopData)
        {
            // Slots are filled after the ShopContentData is constructed, by index, capped at
            // ShopContentData.MAXITEMS and at the shorter of the two saved arrays.
            ShopItemData[] items = Helpers.Populate<ShopItemData>(new ShopItemData[ShopContentData.MAXITEMS], null);
            ShopContentData newShopData = new ShopContentData(items, shopData.hasBeenVisited);

            for (int i = 0; i < shopData.itemPathNames.Length && i<shopData.itemsInShop.Length && i < ShopContentData.MAXITEMS; i ++)
            {
                // An empty path name marks an empty slot, so that slot keeps the value Populate
                // gave it.
                if(shopData.itemPathNames[i] != "")
                {                    
                BaseWearableSO wearable = LoadedAssetsHandler.GetWearable(shopData.itemPathNames[i]);
                // Both a plain null check and Equals(null) must pass before the wearable is
                // stored.
                if (wearable != null && !wearable.Equals(null))
                {
                    items[i] = new ShopItemData(wearable, (shopData.itemsInShop[i]));
                }
                }
            }
            _zoneShopData.Add(newShopData);
        }

        foreach (FoolsSaveData foolsData in data.zoneFoolsData)
        {
            FoolData[] fools = Helpers.Populate<FoolData>(new FoolData[FoolsContentData.MAXFOOLS], null);
            FoolsContentData newFoolsData = new FoolsContentData(fools);

            int characterPathsNamesL = foolsData.characterPathNames.Length;
            int ranksL = foolsData.ranks.Length;
            int firstAbilitiesL = foolsData.firstAbilities.Length;
            int secondAbilitiesL = foolsData.secondAbilities.Length;
            int charactersInShopL = foolsData.charactersInShop.Length;

   
            // The five saved arrays are read in parallel, so the loop stops at the shortest of
            // them, and in any case after six entries.
            for (int i = 0; i < characterPathsNamesL && i < ranksL && i < firstAbilitiesL && i < secondAbilitiesL && i < charactersInShopL && i < 6; i++)
            {
                if (foolsData.characterPathNames[i] != "")
                {
                    CharacterSO character = LoadedAssetsHandler.GetCharacter(foolsData.characterPathNames[i]);
                    if (character != null && !character.Equals(null))
                    {
                        fools[i] = new FoolData(character, foolsData.ranks[i], foolsData.firstAbilities[i], foolsData.secondAbilities[i], foolsData.charactersInShop[i]); ;
                    }
                }
            }
            _zoneFoolsData.Add(newFoolsData);
        }

        // A prize whose wearable cannot be loaded is skipped entirely, shifting later prizes down
        // one index.
        foreach (PrizeSaveData prizeData in data.zonePrizeData)
        {
            BaseWearableSO wearable = LoadedAssetsHandler.GetWearable(prizeData.prizePathName);
            if (wearable != null && !wearable.Equals(null))
            {
                PrizeContentData newPrizeData = new PrizeContentData(wearable, prizeData.prizeIsOpen, prizeData.hasBeenVisited);

                _zonePrizeData.Add(newPrizeData);
            }
  
        }
        // Talking entities and money chests need no asset lookup, so every saved entry is
        // restored.
        foreach (TalkingEntitySaveData talkingEntity in data.zoneTalkingEntityData)
        {
            TalkingEntityContentData newTalkingEntityData = new TalkingEntityContentData(talkingEntity.dialogue, talkingEntity.isGone, talkingEntity.hasBeenVisited);
            _zoneTalkingEntityData.Add(newTalkingEntityData);
        }
        foreach (MoneyChestSaveData prizeMoneyChest in data.zonePrizeMoneyData)
        {
            MoneyChestContentData newMoneyChestData = new MoneyChestContentData(prizeMoneyChest.money, prizeMoneyChest.chestIsOpen, prizeMoneyChest.hasBeenVisited);
            _zoneMoneyChestData.Add(newMoneyChestData);
        }

    }
    /// <summary>
    /// Resolves the zone's database by name on each call; nothing is cached here.
    /// </summary>
    public ZoneDataBaseSO LoadZoneDB()
    {
        return LoadedAssetsHandler.GetZoneDB(ZoneDBName);
    }
    /// <summary>
    /// Solves the card, then marks the content its IDInfo points to as visited in the list chosen
    /// by CardType. An unknown card ID does nothing, and a data index outside the matching list
    /// skips the visit but still leaves the card solved.
    /// </summary>
    public void SolveAndVisitCard(int cardID, bool afterCombat, bool phisicallySolved)
    {
        Card card = GetCard(cardID);
        if (card == null) { return; }
        
        card.TrySolveCard(afterCombat, phisicallySolved);
        int dataID = card.IDInfo;
        switch (card.CardType)
        {
            case CardType.EventShop:
                if(dataID >=0 && dataID < _zoneShopData.Count)
                {
                    _zoneShopData[dataID].VisitShop();
                }
                break;
            case CardType.EventPrize:
                if (dataID >= 0 && dataID < _zonePrizeData.Count)
                {
                    _zonePrizeData[dataID].VisitTreasure();
                }
                break;
            case CardType.EventMoneyChest:
                if (dataID >= 0 && dataID < _zoneMoneyChestData.Count)
                {
                    _zoneMoneyChestData[dataID].VisitTreasure();
                }
                break;
            // Quest, free-fool and flavour cards all index the talking-entity list.
            case CardType.Quest:
            case CardType.EventFreeFool:
            case CardType.Flavour:
                if (dataID >= 0 && dataID < _zoneTalkingEntityData.Count)
                {
                    _zoneTalkingEntityData[dataID].VisitEntity();
                }
            break;
            // Fools cards, and types not listed, are only solved here.
            case CardType.EventFools:
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Same solve step as SolveAndVisitCard, without touching any linked content data.
    /// </summary>
    public void JustTrySolveCard(int cardID, bool afterCombat, bool phisicallySolved)
    {
        Card card = GetCard(cardID);
        if (card == null) { return; }
        card.TrySolveCard(afterCombat, phisicallySolved);
    }


    public void AddCard(Card card)
    {

        _zoneCards.Add(card);
    }
    public void SetZonePiles(Pile[] piles)
    {

        _zonePiles = piles;
    }
    /// <summary>
    /// Each Add method returns the new item's index, which is the value a card stores as IDInfo to
    /// reach it.
    /// </summary>
    public int AddEnemyBundle(EnemyCombatBundle newBundle)
    {
        _zoneEnemyBundles.Add(newBundle);
        return _zoneEnemyBundles.Count - 1;
    }
    public int AddBossBundle(EnemyCombatBundle newBundle)
    {
        _zoneBossBundles.Add(newBundle);
        return _zoneBossBundles.Count - 1;
    }
    /// <summary>
    /// An out-of-range ID is ignored. After replacing the bundle, only the first boss card whose
    /// IDInfo equals the ID gets its sign icon updated, because the loop breaks there.
    /// </summary>
    public void SwapBossBundle(int id, EnemyCombatBundle newBundle)
    {
        if(id<0 || id>= _zoneBossBundles.Count)
        {
            return;
        }
        _zoneBossBundles[id] = newBundle;
        foreach (Card card in _zoneCards)
        {
            if(card.CardType == CardType.Boss && card.IDInfo == id)
            {
                card.UpdateSignType(newBundle.SignIconType);
                break;
            }
        }
    }
    public int AddShopData(ShopContentData newShop)
    {
        _zoneShopData.Add(newShop);
        return _zoneShopData.Count - 1;
    }
    public int AddFoolsData(FoolsContentData newFools)
    {
        _zoneFoolsData.Add(newFools);
        return _zoneFoolsData.Count - 1;
    }

    public int AddPrizeData(PrizeContentData newPrize)
    {
        _zonePrizeData.Add(newPrize);
        return _zonePrizeData.Count - 1;
    }
    public int AddDialoguePathData(TalkingEntityContentData newEntity)
    {
        _zoneTalkingEntityData.Add(newEntity);
        return _zoneTalkingEntityData.Count - 1;
    }
    public int AddMoneyChestData(MoneyChestContentData newMoneyChest)
    {
        _zoneMoneyChestData.Add(newMoneyChest);
        return _zoneMoneyChestData.Count - 1;
    }
    /// <summary>
    /// These getters index the list directly, so an out-of-range ID throws
    /// ArgumentOutOfRangeException rather than returning null.
    /// </summary>
    public EnemyCombatBundle GetEnemyCombatBundle(int id)
    {
        return _zoneEnemyBundles[id];
    }
    public EnemyCombatBundle GetBossCombatBundle(int id)
    {
        return _zoneBossBundles[id];
    }
    public ShopContentData GetShopData(int id)
    {
        return _zoneShopData[id];
    }
    public FoolsContentData GetFoolsData(int id)
    {
        return _zoneFoolsData[id];
    }
    public PrizeContentData GetPrizeData(int id)
    {
        return _zonePrizeData[id];
    }
    public MoneyChestContentData GetMoneyChestData(int id)
    {
        return _zoneMoneyChestData[id];
    }
    /// <summary>
    /// Unlike the getters above, this one returns null for an out-of-range ID.
    /// </summary>
    public TalkingEntityContentData GetTalkingEntityData(int id)
    {
        if(id <0 || id >= _zoneTalkingEntityData.Count)
        {
            return null;
        }
        return _zoneTalkingEntityData[id];
    }

    public Card GetCard(int id)
    {
        if (id < 0 || id >= _zoneCards.Count)
        {
            return null;
        }
        return _zoneCards[id];
    }
    /// <summary>
    /// Builds a new list on every call, keeping the zone's original order.
    /// </summary>
    public  List<ShopContentData> GetUnvisitedShops()
    {
        List<ShopContentData> unvisited = new List<ShopContentData>();

        foreach (ShopContentData shop in _zoneShopData)
        {
            if (!shop.HasBeenVisited)
            {
                unvisited.Add(shop);
            }
        }
        return unvisited;
    }
    public List<PrizeContentData> GetUnvisitedTreasures()
    {
        List<PrizeContentData> unvisited = new List<PrizeContentData>();

        foreach (PrizeContentData prize in _zonePrizeData)
        {
            if (!prize.HasBeenVisited)
            {
                unvisited.Add(prize);
            }
        }
        return unvisited;
    }
    public bool CheckIfCorrupted() 
    {
        return false; 
    }
}
