/*
 * Builds a zone's deck from hand-authored lists rather than random draws. GenerateZoneDeck first
 * resets the per-run state, then walks each ManualPileData entry in order. For every card type an
 * entry lists, it calls TryGenerateNewCard, which hands off to a generator for that type. Each
 * generator takes the next unused entry of its own list, loads the asset, and registers both the
 * content and the card with the RunZoneData. It then returns the card, or returns null so that
 * slot is left out of the pile. The finished piles go to the zone data in the same order as
 * _pileData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Manual_ZoneDB_new", menuName = "ScriptableObjects/OverworldBG/Zone Database Manual", order = 1)]
public class ManualZoneBGDataBaseSO : ZoneDataBaseSO
{
    [Header("Pile Data")]
    [SerializeField] ManualPileData[] _pileData;

    [Header("Quest Data")]
    [ConditionEncounterRef] [SerializeField] string[] _questData;

    [Header("Flavour Data")]
    [BasicEncounterRef] [SerializeField] string[] _flavourData;

    [Header("Enemy Data")]
    [EnemyBundleRef] [SerializeField] string[] _enemyData;
    [EnemyBundleRef] [SerializeField] string[] _bossData;

    [Header("Treasure Chest Data")]
    [WearableRef] [SerializeField] string[] _treasureData;

    [Header("Money Chest Data")]
    [SerializeField] int[] _moneyChestData;

    [Header("Sign Icons Data")]
    [SerializeField] SignType _itemSignType = SignType.Prize;
    [SerializeField] SignType _moneyChestSignType = SignType.MoneyChest;

    [Header("Rooms Data")]
    [EnemyRoomPrefabsRef] [SerializeField] string _defaultEnemyRoom = "";
    [EnemyRoomPrefabsRef] [SerializeField] string _defaultBossRoom = "";
    [PrizeRoomPrefabsRef] [SerializeField] string _itemRoom = "";
    [MoneyChestRoomPrefabsRef] [SerializeField] string _moneyChestRoom = "";

    private RunZoneData _zoneData;
    private HashSet<EntityIDs> _EntitiesInRun;
    private HashSet<string> _PrizesInRun;
    private HashSet<string> _ShopItemsInRun;

    /// <summary>
    /// Cursors into the authored lists, one per list. Each generator reads the entry at its cursor
    /// and moves the cursor forward by one, so entries are used in array order and at most once per
    /// generation.
    /// </summary>
    private int _currentQuestID = 0;
    private int _currentFlavourID = 0;
    private int _currentEnemyID = 0;
    private int _currentBossID = 0;
    private int _currentTreasureID = 0;
    private int _currentMoneyChestID = 0;

    /// <summary>
    /// Searches _bossData in order and returns the first bundle whose boss type matches, built at
    /// Boss difficulty in the default boss room, or null if none matches. It never moves
    /// _currentBossID, so it does not use up entries needed by GenerateBossCard.
    /// </summary>
    public override EnemyCombatBundle TryGenerateBossBundle(BossType boss)
    {
        foreach (string path in _bossData)
        {
            var data = LoadedAssetsHandler.GetEnemyBundle(path);
            if (data == null || data.Equals(null))
                continue;

            if (data.BundleBossType == boss)
                return data.GetEnemyBundle(BundleDifficulty.Boss, _defaultBossRoom);
        }

        return null;
    }

    /// <summary>
    /// The cursors are reset here because a ScriptableObject keeps its field values while the asset
    /// is loaded. Without the reset, a second generation would start where the previous one stopped
    /// and find its lists already used up.
    /// </summary>
    private void InitializeDatabase(RunDataSO run, RunZoneData zoneData, IGameCheckData gameDB, ItemPoolDataBaseSO poolDB)
    {
        _zoneData = zoneData;

        // Holds the sets handed out by the run; the quest and flavour generators add NPC entity
        // IDs to the entity set, and the prize generator adds wearable names to the prize set.
        _EntitiesInRun = run.entitiesInRun;
        _PrizesInRun = run.PrizesInRun;
        _ShopItemsInRun = run.ShopItemsInRun;

        _currentQuestID = 0;
        _currentFlavourID = 0;
        _currentEnemyID = 0;
        _currentBossID = 0;
        _currentTreasureID = 0;
        _currentMoneyChestID = 0;
    }

    public override IEnumerator GenerateZoneDeck(RunDataSO run, RunZoneData zoneData, IGameCheckData gameDB, ItemPoolDataBaseSO poolDB)
    {
        InitializeDatabase(run, zoneData, gameDB, poolDB);

        // One pile per authored entry, even when every card in it fails, in which case the pile is
        // built from an empty array.
        Pile[] piles = new Pile[_pileData.Length];

        for (int i = 0; i < _pileData.Length; i++)
        {
            List<Card> _pileCards = new List<Card>();

            foreach (CardType cardType in _pileData[i]._cardsInPile)
            {
                Card card = TryGenerateNewCard(cardType);
                if(card != null)
                    _pileCards.Add(card);

                // Yields after each card type, including failed ones, so a caller stepping the
                // enumerator gets one step per requested card.
                yield return null;
            }

            piles[i] = new Pile(_pileCards.ToArray());
        }

        _zoneData.SetZonePiles(piles);
    }

    /// <summary>
    /// Picks the generator for a card type; a type with no case falls through to null and is left
    /// out of the pile.
    /// </summary>
    private Card TryGenerateNewCard(CardType cardType)
    {
        switch (cardType)
        {
            case CardType.Quest:
                return GenerateQuestCard();

            case CardType.Boss:
                return GenerateBossCard();

            case CardType.EnemyEasy:
                return GenerateEnemyCard(cardType, BundleDifficulty.Easy);

            case CardType.EnemyMedium:
                return GenerateEnemyCard(cardType, BundleDifficulty.Medium);

            case CardType.EnemyHard:
                return GenerateEnemyCard(cardType, BundleDifficulty.Hard);

            case CardType.EventShop:
                return GenerateShopCard();

            case CardType.EventFools:
                return GenerateFoolsCard();

            case CardType.EventPrize:
                return GeneratePrizeCard();

            case CardType.EventMoneyChest:
                return GenerateMoneyChestCard();

            case CardType.EventFreeFool:
                return GenerateFreeFoolCard();

            case CardType.Flavour:
                return GenerateFlavourCard();
        }

        return null;
    }

    /// <summary>
    /// All three enemy difficulties share _enemyData and one cursor, so entries are used in the
    /// order the piles ask for enemies, and the card type only decides the difficulty each entry is
    /// built at. For example, if the piles request EnemyEasy and then EnemyHard, entry 0 is built
    /// as Easy and entry 1 as Hard.
    /// </summary>
    private Card GenerateEnemyCard(CardType cardType, BundleDifficulty bundleDifficulty)
    {
        if (_currentEnemyID < 0 || _currentEnemyID >= _enemyData.Length)
            return null;

        // The cursor advances before the load is checked, so an entry that fails to load is
        // skipped for good rather than retried by the next enemy card.
        BaseBundleGeneratorSO bundleDB = LoadedAssetsHandler.GetEnemyBundle(_enemyData[_currentEnemyID++]);
        if(bundleDB == null || bundleDB.Equals(null))
            return null;

        var bundle = bundleDB.GetEnemyBundle(bundleDifficulty, _defaultEnemyRoom);
        if (bundle == null)
            return null;

        var bundleIndex = _zoneData.AddEnemyBundle(bundle);
        // CardCount is read before AddCard, so the new card gets the count as it stood before its
        // own addition, e.g. 0 for the first card of the zone.
        var newCard = new Card(_zoneData.CardCount, bundleIndex, cardType, PilePositionType.Any, bundle.SignIconType, bundle.RoomPrefabName);

        _zoneData.AddCard(newCard);

        return newCard;
    }

    /// <summary>
    /// Takes boss entries in order through _currentBossID and stores the bundle through
    /// AddBossBundle, so the card's index comes from the boss bundles rather than the enemy ones.
    /// </summary>
    private Card GenerateBossCard()
    {
        if (_currentBossID < 0 || _currentBossID >= _bossData.Length)
            return null;

        BaseBundleGeneratorSO bundleDB = LoadedAssetsHandler.GetEnemyBundle(_bossData[_currentBossID++]);
        if (bundleDB == null || bundleDB.Equals(null))
            return null;

        var bundle = bundleDB.GetEnemyBundle(BundleDifficulty.Boss, _defaultBossRoom);
        if (bundle == null)
            return null;

        var bundleIndex = _zoneData.AddBossBundle(bundle);
        var newCard = new Card(_zoneData.CardCount, bundleIndex, CardType.Boss, PilePositionType.Any, bundle.SignIconType, bundle.RoomPrefabName);

        _zoneData.AddCard(newCard);

        return newCard;
    }

    private Card GenerateShopCard()
    {
        return null;
    }

    private Card GenerateFoolsCard()
    {
        return null;
    }

    /// <summary>
    /// Records the wearable's name in the run's prize set before building the card; every prize
    /// card uses the configured prize sign and room.
    /// </summary>
    private Card GeneratePrizeCard()
    {
        if (_currentTreasureID < 0 || _currentTreasureID >= _treasureData.Length)
            return null;

        BaseWearableSO data = LoadedAssetsHandler.GetWearable(_treasureData[_currentTreasureID++]);
        if (data == null || data.Equals(null))
            return null;

        _PrizesInRun.Add(data.name);

        PrizeContentData newData = new PrizeContentData(data);

        int dataIndex = _zoneData.AddPrizeData(newData);
        Card newCard = new Card(_zoneData.CardCount, dataIndex, CardType.EventPrize, PilePositionType.Any, _itemSignType, _itemRoom);

        _zoneData.AddCard(newCard);

        return newCard;
    }

    private Card GenerateMoneyChestCard()
    {
        if (_currentMoneyChestID < 0 || _currentMoneyChestID >= _moneyChestData.Length)
            return null;

        // A zero or negative amount still uses up its entry and produces no card.
        int amount = _moneyChestData[_currentMoneyChestID++];
        if (amount <= 0)
            return null;

        MoneyChestContentData newData = new MoneyChestContentData(amount);

        int dataIndex = _zoneData.AddMoneyChestData(newData);
        Card newCard = new Card(_zoneData.CardCount, dataIndex, CardType.EventMoneyChest, PilePositionType.Any, _moneyChestSignType, _moneyChestRoom);

        _zoneData.AddCard(newCard);

        return newCard;
    }

    /// <summary>
    /// Loads the next flavour encounter and adds all of its NPC entity IDs to the run's entity set,
    /// then builds a dialogue card from its dialogue path, sign and room.
    /// </summary>
    private Card GenerateFlavourCard()
    {
        if (_currentFlavourID < 0 || _currentFlavourID >= _flavourData.Length)
            return null;

        BasicEncounterSO data = LoadedAssetsHandler.GetBasicEncounter(_flavourData[_currentFlavourID++]);
        if (data == null || data.Equals(null))
            return null;

        foreach (EntityIDs entityID in data.npcEntityIDs)
            _EntitiesInRun.Add(entityID);

        TalkingEntityContentData newData = new TalkingEntityContentData(data.DialoguePath);

        int dataIndex = _zoneData.AddDialoguePathData(newData);
        Card newCard = new Card(_zoneData.CardCount, dataIndex, CardType.Flavour, PilePositionType.Any, data.signType, data.encounterRoom);

        _zoneData.AddCard(newCard);

        return newCard;
    }

    /// <summary>
    /// Follows the same steps as GenerateFlavourCard, but reads condition encounters from
    /// _questData with its own cursor and marks the card as a quest.
    /// </summary>
    private Card GenerateQuestCard()
    {
        if (_currentQuestID < 0 || _currentQuestID >= _questData.Length)
            return null;

        ConditionEncounterSO data = LoadedAssetsHandler.GetConditionEncounter(_questData[_currentQuestID++]);
        if (data == null || data.Equals(null))
            return null;

        foreach (EntityIDs entityID in data.npcEntityIDs)
            _EntitiesInRun.Add(entityID);

        TalkingEntityContentData newData = new TalkingEntityContentData(data.DialoguePath);

        int dataIndex = _zoneData.AddDialoguePathData(newData);
        Card newCard = new Card(_zoneData.CardCount, dataIndex, CardType.Quest, PilePositionType.Any, data.signType, data.encounterRoom);
  
        _zoneData.AddCard(newCard);

        return newCard;
    }

    private Card GenerateFreeFoolCard()
    {
        return null;
    }
}
