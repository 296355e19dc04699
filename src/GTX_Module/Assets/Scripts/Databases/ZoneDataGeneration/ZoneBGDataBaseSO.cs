/*
 * Builds a zone's deck by drawing at random from pools and selectors, then lets a DeckInfoSO lay
 * the cards out. GenerateZoneDeck resets the working state and asks _deckInfo for the list of card
 * slots. For each slot it dispatches on the card type to a generator; when the generator finds
 * usable content, it registers that content and a Card with the RunZoneData, and a slot that finds
 * nothing adds no card. Only after every slot is handled does _deckInfo turn the collected
 * ZoneCards into piles. The generators share the run's entity, prize and shop sets and per-zone
 * lists of untried paths, so the order of the slots decides what later slots can still draw.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ZoneDB_ZXX", menuName = "ScriptableObjects/OverworldBG/Zone Database", order = 1)]
public class ZoneBGDataBaseSO : ZoneDataBaseSO
{
    [Header("Deck Data")]
    [SerializeField] DeckInfoSO _deckInfo;

    [Header("Quest Data")]
    [ConditionEncounterRef] [SerializeField] string[] _QuestPool;

    [Header("Characters Encounters Data")]
    [FreeFoolEncounterRef] [SerializeField] string[] _FreeFoolsPool;

    [Header("Flavour Data")]
    [BasicEncounterRef] [SerializeField] string[] _FlavourPool;

    [Header("Enemy Data")]
    [SerializeField] EnemyEncounterSelectorSO _easyEnemyBundleSelector;
    [SerializeField] EnemyEncounterSelectorSO _mediumEnemyBundleSelector;
    [SerializeField] EnemyEncounterSelectorSO _hardEnemyBundleSelector;
    [SerializeField] EnemyEncounterSelectorSO _bossBundleSelector;

    [Header("Fools Data")]
    [SerializeField] int _foolsRank;

    [Header("Money Chest Data")]
    [SerializeField] int _minMoneyChestAmount = 5;
    [SerializeField] int _maxMoneyChestAmount = 11;

    [Header("Sign Icons Data")]
    [SerializeField] SignType _shopSignType = SignType.Shop;
    [SerializeField] SignType _foolsSignType = SignType.Fools;
    [SerializeField] SignType _itemSignType = SignType.Prize;
    [SerializeField] SignType _moneyChestSignType = SignType.MoneyChest;

    [Header("Rooms Data")]
    [ShopRoomPrefabsRef] [SerializeField] string _shopRoom = "";
    [FoolsRoomPrefabsRef] [SerializeField] string _foolsRoom = "";
    [PrizeRoomPrefabsRef] [SerializeField] string _itemRoom = "";
    [MoneyChestRoomPrefabsRef] [SerializeField] string _moneyChestRoom = "";

    private RunZoneData _zoneData;
    private ItemPoolDataBaseSO _poolDB;
    private IGameCheckData _gameDB;

    private HashSet<EntityIDs> _EntitiesInRun;
    private HashSet<string> _PrizesInRun;
    private HashSet<string> _ShopItemsInRun;

    /// <summary>
    /// Working copies of the pools. Each draw removes the path it tries whether or not it is
    /// accepted, so within one generation no path is tried twice and a rejected path is not
    /// reconsidered.
    /// </summary>
    private List<string> _uncheckedCharacters;
    private List<string> _uncheckedFlavours;
    private List<string> _uncheckedQuests;
    private List<string> _uncheckedFreeFools;

    public override EnemyCombatBundle TryGenerateBossBundle(BossType boss)
    {
        return _bossBundleSelector.GetSpecificBossBundle(boss);
    }

    private void InitializeDatabase(RunDataSO run, RunZoneData zoneData, IGameCheckData gameDB, ItemPoolDataBaseSO poolDB)
    {
        _poolDB = poolDB;
        _gameDB = gameDB;
        _zoneData = zoneData;

        // The List constructor copies the unlocked characters, so the removals made while drawing
        // fools leave gameDB's collection as it was.
        _uncheckedCharacters = new List<string>(gameDB.GetUnlockedCharacters());
        _uncheckedFlavours = new List<string>(_FlavourPool);
        _uncheckedQuests = new List<string>(_QuestPool);
        _uncheckedFreeFools = new List<string>(_FreeFoolsPool);

        _EntitiesInRun = run.entitiesInRun;
        _PrizesInRun = run.PrizesInRun;
        _ShopItemsInRun = run.ShopItemsInRun;
    }

    public override IEnumerator GenerateZoneDeck(RunDataSO run, RunZoneData zoneData, IGameCheckData gameDB, ItemPoolDataBaseSO poolDB)
    {
        InitializeDatabase(run, zoneData, gameDB, poolDB);

        // Iterate over the deck columns in the zone
        List<CardInfo> cardInfos = _deckInfo.GetCardsInfo();

        foreach (CardInfo cardInfo in cardInfos)
        {
            TryGenerateNewCard(cardInfo);
            yield return null;
        }

        // After generating the list of cards, distribute them properly.
        var cards = _zoneData.ZoneCards;

        // Piles are built from every card collected in the zone data, so a slot that produced
        // nothing simply has no card. Layout is left to _deckInfo, which sees each card's
        // pilePosition as copied from its slot.
        var piles = _deckInfo.GeneratePiles(cards);
        _zoneData.SetZonePiles(piles);
    }

    /// <summary>
    /// Card types without a case produce no card.
    /// </summary>
    private void TryGenerateNewCard(CardInfo info)
    {
        switch (info.cardType)
        {
            case CardType.Quest:
                GenerateQuestCard(info);
                return;

            case CardType.Boss:
                GenerateBossCard(info, _bossBundleSelector);
                return;

            case CardType.EnemyEasy:
                GenerateEnemyCard(info, _easyEnemyBundleSelector);
                return;

            case CardType.EnemyMedium:
                GenerateEnemyCard(info, _mediumEnemyBundleSelector);
                return;

            case CardType.EnemyHard:
                GenerateEnemyCard(info, _hardEnemyBundleSelector);
                return;

            case CardType.EventShop:
                GenerateShopCard(info);
                return;

            case CardType.EventFools:
                GenerateFoolsCard(info);
                return;

            case CardType.EventPrize:
                GeneratePrizeCard(info);
                return;

            case CardType.EventMoneyChest:
                GenerateMoneyChestCard(info);
                return;

            case CardType.EventFreeFool:
                GenerateFreeFoolCard(info);
                return;

            case CardType.Flavour:
                GenerateFlavourCard(info);
                return;
        }
    }

    /// <summary>
    /// The selector picks the bundle; the card copies the slot's type and pile position and takes
    /// its sign and room from the bundle.
    /// </summary>
    private void GenerateEnemyCard(CardInfo info, EnemyEncounterSelectorSO encounterSelector)
    {
        var bundle = encounterSelector.GetEnemyBundle();

        var bundleIndex = _zoneData.AddEnemyBundle(bundle);
        var newCard = new Card(_zoneData.CardCount, bundleIndex, info.cardType, info.pilePosition, bundle.SignIconType, bundle.RoomPrefabName);

        _zoneData.AddCard(newCard);
    }

    /// <summary>
    /// Works like GenerateEnemyCard, but stores the bundle through AddBossBundle, so the card's
    /// index comes from the boss bundles.
    /// </summary>
    private void GenerateBossCard(CardInfo info, EnemyEncounterSelectorSO encounterSelector)
    {
        var bundle = encounterSelector.GetEnemyBundle();

        var bundleIndex = _zoneData.AddBossBundle(bundle);
        var newCard = new Card(_zoneData.CardCount, bundleIndex, info.cardType, info.pilePosition, bundle.SignIconType, bundle.RoomPrefabName);

        _zoneData.AddCard(newCard);
    }

    /// <summary>
    /// Makes no card when the pool reports no unchecked shop items. Otherwise it fills slots from
    /// the pool until the shop is full or TryGetShopItem returns null, passing the run's shop set
    /// and gameDB to the pool. For example, if the pool yields two items and then null, slots 0 and
    /// 1 are filled, the loop stops, and the card is still added because hasItems is true.
    /// </summary>
    private void GenerateShopCard(CardInfo info)
    {
        if (!_poolDB.HasUncheckedShopItems)
            return;

        // Generate the shop items. Fill the shop with valid items.
        ShopItemData[] shopItems = Helpers.Populate(new ShopItemData[ShopContentData.MAXITEMS], null);
        ShopContentData newData = new ShopContentData(shopItems);

        bool hasItems = false;
        for (int i = 0; i < shopItems.Length; i++)
        {
            var newItem = _poolDB.TryGetShopItem(_ShopItemsInRun, _gameDB);

            // No more items are available
            if (newItem == null)
                break;

            shopItems[i] = new ShopItemData(newItem);
            hasItems = true;
        }

        if (hasItems)
        {
            int dataIndex = _zoneData.AddShopData(newData);
            Card newCard = new Card(_zoneData.CardCount, dataIndex, info.cardType, info.pilePosition, _shopSignType, _shopRoom);

            _zoneData.AddCard(newCard);
        }
    }

    /// <summary>
    /// Fills up to MAXFOOLS slots with characters from TryGetNewCharacter. Each character's entity
    /// ID is marked as in the run so later draws skip it, and each fool gets _foolsRank as clamped
    /// by the character, plus two stat indices. The card is added only if at least one character
    /// was found.
    /// </summary>
    private void GenerateFoolsCard(CardInfo info)
    {
        // Generate the fool items. Fill the fools with characters not previously used in the run.
        FoolData[] foolItems = Helpers.Populate(new FoolData[FoolsContentData.MAXFOOLS], null);
        FoolsContentData newData = new FoolsContentData(foolItems);

        // Stat order shared by every slot of this card: each pass moves one randomly chosen value
        // to the end, and the slot takes the first two. For example, from {0,1,2}, picking index 0
        // gives {1,2,0} and the fool gets stats 1 and 2; the next slot then starts from {1,2,0}.
        List<int> statsIndex = new List<int>() { 0, 1, 2 };

        bool hasItems = false;
        for (int i = 0; i < foolItems.Length; i++)
        {
            var newCharacter = TryGetNewCharacter();

            // No more items are available
            if (newCharacter == null)
                break;

            // Save that this character is already being used in the run
            _EntitiesInRun.Add(newCharacter.characterEntityID);

            // Randomize stats order
            int index1 = Random.Range(0, statsIndex.Count);
            int value1 = statsIndex[index1];

            statsIndex.RemoveAt(index1);
            statsIndex.Add(value1);

            foolItems[i] = new FoolData(newCharacter, newCharacter.ClampRank(_foolsRank), statsIndex[0], statsIndex[1]);
            hasItems = true;
        }

        if (hasItems)
        {
            int dataIndex = _zoneData.AddFoolsData(newData);
            Card newCard = new Card(_zoneData.CardCount, dataIndex, info.cardType, info.pilePosition, _foolsSignType, _foolsRoom);

            _zoneData.AddCard(newCard);
        }
    }

    /// <summary>
    /// Draws random paths from _uncheckedCharacters without replacement until one loads and either
    /// has the Default entity ID or has an ID not yet in the run. Every path tried is removed, so a
    /// character rejected here is also unavailable to later fools and free-fool slots of this zone.
    /// Returns null once the list is empty.
    /// </summary>
    private CharacterSO TryGetNewCharacter()
    {
        // No more characterIDs to pick from
        if (_uncheckedCharacters == null || _uncheckedCharacters.Count <= 0)
            return null;

        CharacterSO newCharacter = null;

        while (_uncheckedCharacters.Count > 0)
        {
            int index = Random.Range(0, _uncheckedCharacters.Count);
            string newPath = _uncheckedCharacters[index];

            _uncheckedCharacters.RemoveAt(index);

            var newData = LoadedAssetsHandler.GetCharacter(newPath);
            if (newData == null || newData.Equals(null))
                continue;

            if (newData.characterEntityID == EntityIDs.Default || !_EntitiesInRun.Contains(newData.characterEntityID))
            {
                newCharacter = newData;
                break;
            }
        }

        return newCharacter;
    }

    private void GeneratePrizeCard(CardInfo info)
    {
        var newItem = _poolDB.TryGetPrizeItem(_PrizesInRun, _gameDB);

        // No more items are available
        if (newItem == null)
            return;

        PrizeContentData newData = new PrizeContentData(newItem);

        int dataIndex = _zoneData.AddPrizeData(newData);
        Card newCard = new Card(_zoneData.CardCount, dataIndex, info.cardType, info.pilePosition, _itemSignType, _itemRoom);

        _zoneData.AddCard(newCard);
    }

    private void GenerateMoneyChestCard(CardInfo info)
    {
        // The int overload of Random.Range excludes its maximum, so the defaults 5 and 11 give an
        // amount from 5 to 10.
        int amount = Random.Range(_minMoneyChestAmount, _maxMoneyChestAmount);

        MoneyChestContentData newData = new MoneyChestContentData(amount);

        int dataIndex = _zoneData.AddMoneyChestData(newData);
        Card newCard = new Card(_zoneData.CardCount, dataIndex, info.cardType, info.pilePosition, _moneyChestSignType, _moneyChestRoom);

        _zoneData.AddCard(newCard);
    }

    /// <summary>
    /// Draws flavour encounters without replacement until one loads and none of its NPC IDs, other
    /// than Default, is already in the run. It then adds all of that encounter's IDs to the run, so
    /// later quest, flavour and free-fool draws avoid those NPCs.
    /// </summary>
    private void GenerateFlavourCard(CardInfo info)
    {
        // No more cards to pick from
        if (_uncheckedFlavours == null || _uncheckedFlavours.Count <= 0)
            return;

        BasicEncounterSO newEncounter = null;

        while (_uncheckedFlavours.Count > 0)
        {
            int index = Random.Range(0, _uncheckedFlavours.Count);
            string newPath = _uncheckedFlavours[index];

            _uncheckedFlavours.RemoveAt(index);

            var newData = LoadedAssetsHandler.GetBasicEncounter(newPath);
            if (newData == null || newData.Equals(null))
                continue;

            // Set when any non-Default NPC of this encounter is already used in the run, which
            // rejects the encounter.
            bool hasImportantCharacters = false;
            foreach (EntityIDs entityID in newData.npcEntityIDs)
            {
                if (entityID == EntityIDs.Default || !_EntitiesInRun.Contains(entityID))
                    continue;

                hasImportantCharacters = true;
                break;
            }

            if (!hasImportantCharacters)
            {
                newEncounter = newData;
                break;
            }
        }

        // No more items are available
        if (newEncounter == null)
            return;

        foreach (EntityIDs entityID in newEncounter.npcEntityIDs)
            _EntitiesInRun.Add(entityID);

        TalkingEntityContentData newData1 = new TalkingEntityContentData(newEncounter.DialoguePath);

        int dataIndex = _zoneData.AddDialoguePathData(newData1);
        Card newCard = new Card(_zoneData.CardCount, dataIndex, info.cardType, info.pilePosition, newEncounter.signType, newEncounter.encounterRoom);

        _zoneData.AddCard(newCard);
    }

    /// <summary>
    /// Uses the same draw as GenerateFlavourCard over the quest pool, with the extra rule that the
    /// encounter must meet its conditions against gameDB. An encounter that fails them is removed
    /// from the working list like any other rejection.
    /// </summary>
    private void GenerateQuestCard(CardInfo info)
    {
        // No more cards to pick from
        if (_uncheckedQuests == null || _uncheckedQuests.Count <= 0)
            return;

        ConditionEncounterSO newEncounter = null;

        while (_uncheckedQuests.Count > 0)
        {
            int index = Random.Range(0, _uncheckedQuests.Count);
            string newPath = _uncheckedQuests[index];

            _uncheckedQuests.RemoveAt(index);

            var newData = LoadedAssetsHandler.GetConditionEncounter(newPath);
            if (newData == null || newData.Equals(null) || !newData.MeetsConditions(_gameDB))
                continue;

            bool hasImportantCharacters = false;
            foreach (EntityIDs entityID in newData.npcEntityIDs)
            {
                if (entityID == EntityIDs.Default || !_EntitiesInRun.Contains(entityID))
                    continue;

                hasImportantCharacters = true;
                break;
            }

            if (!hasImportantCharacters)
            {
                newEncounter = newData;
                break;
            }
        }

        // No more items are available
        if (newEncounter == null)
            return;

        foreach (EntityIDs entityID in newEncounter.npcEntityIDs)
            _EntitiesInRun.Add(entityID);

        TalkingEntityContentData newData1 = new TalkingEntityContentData(newEncounter.DialoguePath);

        int dataIndex = _zoneData.AddDialoguePathData(newData1);
        Card newCard = new Card(_zoneData.CardCount, dataIndex, info.cardType, info.pilePosition, newEncounter.signType, newEncounter.encounterRoom);

        _zoneData.AddCard(newCard);
    }

    /// <summary>
    /// Needs both a free-fool encounter left and at least one untried character, because an
    /// encounter is accepted only if it meets its conditions against the remaining
    /// _uncheckedCharacters. Fools cards generated earlier shrink that list, so slot order affects
    /// which free-fool encounters qualify. The rest follows the flavour draw.
    /// </summary>
    private void GenerateFreeFoolCard(CardInfo info)
    {
        // No more cards to pick from
        if (_uncheckedFreeFools == null || _uncheckedFreeFools.Count <= 0)
            return;

        if (_uncheckedCharacters == null || _uncheckedCharacters.Count <= 0)
            return;

        FreeFoolEncounterSO newEncounter = null;

        while (_uncheckedFreeFools.Count > 0)
        {
            int index = Random.Range(0, _uncheckedFreeFools.Count);
            string newPath = _uncheckedFreeFools[index];

            _uncheckedFreeFools.RemoveAt(index);

            var newData = LoadedAssetsHandler.GetFreeFoolEncounter(newPath);
            if (newData == null || newData.Equals(null) || !newData.MeetsConditions(_uncheckedCharacters))
                continue;

            bool hasImportantCharacters = false;
            foreach (EntityIDs entityID in newData.npcEntityIDs)
            {
                if (entityID == EntityIDs.Default || !_EntitiesInRun.Contains(entityID))
                    continue;

                hasImportantCharacters = true;
                break;
            }

            if (!hasImportantCharacters)
            {
                newEncounter = newData;
                break;
            }
        }

        // No more items are available
        if (newEncounter == null)
            return;

        foreach (EntityIDs entityID in newEncounter.npcEntityIDs)
            _EntitiesInRun.Add(entityID);

        TalkingEntityContentData newData1 = new TalkingEntityContentData(newEncounter.DialoguePath);

        int dataIndex = _zoneData.AddDialoguePathData(newData1);
        Card newCard = new Card(_zoneData.CardCount, dataIndex, info.cardType, info.pilePosition, newEncounter.signType, newEncounter.encounterRoom);

        _zoneData.AddCard(newCard);
    }
}
