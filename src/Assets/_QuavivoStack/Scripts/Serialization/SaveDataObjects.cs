/*
 * Defines plain serializable mirrors of tutorial and zone state. Each is built by a constructor
 * that copies a runtime object down to strings, ints, bools and arrays of them. Enums are kept as
 * ints, assets as their names, and pile contents as CardIDs, so code that reads them must resolve
 * those back. TutorialSaveData copies every trigger of a MainTutorialDataSO, and ZoneDeckSaveData
 * wraps each element of a RunZoneData's arrays in its matching save type, keeping order and
 * length. Each type also has a parameterless constructor that leaves fields at their defaults.
 */
using System;
using UnityEngine;

#region Tutorials
[Serializable]
public class TutorialSaveData
{
    public PigmentTutorialTriggerSaveData colorHealthTutorial;
    public BasicTutorialTriggerSaveData maxHealthTutorial;
    public BasicTutorialTriggerSaveData overflowTutorial;
    public BasicTutorialTriggerSaveData deathTutorial;
    public StringTutorialTriggerSaveData nowakDeathTutorial;
    public BasicTutorialTriggerSaveData bigEnemiesTutorial;
    public StatusTutorialTriggerSaveData[] statusEffectTutorials;
    public FieldTutorialTriggerSaveData[] fieldEffectTutorials;

    public TutorialSaveData() { }

    /// <summary>
    /// Each save array has the same length and order as the asset's array, one save object per
    /// trigger.
    /// </summary>
    public TutorialSaveData(MainTutorialDataSO data)
    {
        this.colorHealthTutorial = new PigmentTutorialTriggerSaveData(data.ColorHealthTutorial);
        this.maxHealthTutorial = new BasicTutorialTriggerSaveData(data.MaxHealthTutorial);
        this.overflowTutorial = new BasicTutorialTriggerSaveData(data.OverflowTutorial);
        this.deathTutorial = new BasicTutorialTriggerSaveData(data.DeathTutorial);
        this.nowakDeathTutorial = new StringTutorialTriggerSaveData(data.NowakDeathTutorial);
        this.bigEnemiesTutorial = new BasicTutorialTriggerSaveData(data.BigEnemiesTutorial);

        this.statusEffectTutorials = new StatusTutorialTriggerSaveData[data.StatusEffectTutorials.Length];
        for (int i = 0; i < statusEffectTutorials.Length; i++)
        {
            this.statusEffectTutorials[i] = new StatusTutorialTriggerSaveData(data.StatusEffectTutorials[i]);
        }

        this.fieldEffectTutorials = new FieldTutorialTriggerSaveData[data.FieldEffectTutorials.Length];
        for (int i = 0; i < fieldEffectTutorials.Length; i++)
        {
            this.fieldEffectTutorials[i] = new FieldTutorialTriggerSaveData(data.FieldEffectTutorials[i]);
        }
    }
}

#region Data Types
[Serializable]
public class BasicTutorialTriggerSaveData
{
    public string startNode;
    public bool hasTriggered;
    
    public BasicTutorialTriggerSaveData() { }

    public BasicTutorialTriggerSaveData(BasicTutorialTrigger copy)
    {
        this.startNode = copy.startNode;
        this.hasTriggered = copy.hasTriggered;
    }
}

[Serializable]
public class PigmentTutorialTriggerSaveData
{
    /// <summary>
    /// The PigmentType enum is stored as its int value.
    /// </summary>
    public int pigmentType;
    public string startNode;
    public bool hasTriggered;
    
    public PigmentTutorialTriggerSaveData() { }

    public PigmentTutorialTriggerSaveData(PigmentTutorialTrigger copy)
    {
        this.pigmentType = (int)copy.pigmentType;
        this.startNode = copy.startNode;
        this.hasTriggered = copy.hasTriggered;
    }
}

[Serializable]
public class StringTutorialTriggerSaveData
{
    public string compareString;
    public string startNode;
    public bool hasTriggered;
    
    public StringTutorialTriggerSaveData() { }

    public StringTutorialTriggerSaveData(StringTutorialTrigger copy)
    {
        this.compareString = copy.compareString;
        this.startNode = copy.startNode;
        this.hasTriggered = copy.hasTriggered;
    }
}

[Serializable]
public class StatusTutorialTriggerSaveData
{
    /// <summary>
    /// The status effect enum is stored as its int value.
    /// </summary>
    public int statusType;
    public string characterDialogueStartNode;
    public string enemyDialogueStartNode;
    public bool hasTriggered;
    
    public StatusTutorialTriggerSaveData() { }

    public StatusTutorialTriggerSaveData(StatusTutorialTrigger copy)
    {
        this.statusType = (int)copy.statusType;
        this.characterDialogueStartNode = copy.characterDialogueStartNode;
        this.enemyDialogueStartNode = copy.enemyDialogueStartNode;
        this.hasTriggered = copy.hasTriggered;
    }
}

[Serializable]
public class FieldTutorialTriggerSaveData
{
    /// <summary>
    /// The slot effect enum is stored as its int value.
    /// </summary>
    public int fieldType;
    public string characterDialogueStartNode;
    public string enemyDialogueStartNode;
    public bool hasTriggered;
    
    public FieldTutorialTriggerSaveData() { }

    public FieldTutorialTriggerSaveData(FieldTutorialTrigger copy)
    {
        this.fieldType = (int)copy.fieldType;
        this.characterDialogueStartNode = copy.characterDialogueStartNode;
        this.enemyDialogueStartNode = copy.enemyDialogueStartNode;
        this.hasTriggered = copy.hasTriggered;
    }
}
#endregion
#endregion

#region Zone Data
[Serializable]
public class ZoneDeckSaveData
{
    public string zoneDBName;
    
    public EnemyBundleSaveData[] zoneEnemyBundles;
    public EnemyBundleSaveData[] zoneBossBundles;
    public ShopSaveData[] zoneShopData;
    public FoolsSaveData[] zoneFoolsData;
    public PrizeSaveData[] zonePrizeData;
    public MoneyChestSaveData[] zonePrizeMoneyData;
    public TalkingEntitySaveData[] zoneTalkingEntityData;

    /// <summary>
    /// Piles store only CardIDs, while the full card data is kept in zoneCards.
    /// </summary>
    public PileSaveData[] zonePiles;
    public CardSaveData[] zoneCards;

    public ZoneDeckSaveData() { }
    
    public ZoneDeckSaveData(RunZoneData data)
    {
        this.zoneDBName = data.ZoneDBName;
        
        // Each source array is read once into a local and copied by index, so the save arrays keep
        // the source order.
        Card[] cardsCopy = data.ZoneCards;
        this.zoneCards = new CardSaveData[cardsCopy.Length];
        for (int i = 0; i < zoneCards.Length; i++)
        {
            this.zoneCards[i] = new CardSaveData(cardsCopy[i]);
        }
        
        Pile[] pilesCopy = data.ZonePiles;
        this.zonePiles = new PileSaveData[pilesCopy.Length];
        for (int i = 0; i < zonePiles.Length; i++)
        {
            this.zonePiles[i] = new PileSaveData(pilesCopy[i]);
        }
        
        EnemyCombatBundle[] enemyBundleCopy = data.EnemyBundleArray;
        this.zoneEnemyBundles = new EnemyBundleSaveData[enemyBundleCopy.Length];
        for (int i = 0; i < zoneEnemyBundles.Length; i++)
        {
            this.zoneEnemyBundles[i] = new EnemyBundleSaveData(enemyBundleCopy[i]);
        }

        // The same local is reused for the boss bundles, which get their own array of the same
        // save type.
        enemyBundleCopy = data.BossBundleArray;
        this.zoneBossBundles = new EnemyBundleSaveData[enemyBundleCopy.Length];
        for (int i = 0; i < zoneBossBundles.Length; i++)
        {
            this.zoneBossBundles[i] = new EnemyBundleSaveData(enemyBundleCopy[i]);
        }
        
        ShopContentData[] shopDataCopy = data.ShopDataArray;
        this.zoneShopData = new ShopSaveData[shopDataCopy.Length];
        for (int i = 0; i < zoneShopData.Length; i++)
        {
            this.zoneShopData[i] = new ShopSaveData(shopDataCopy[i]);
        }

        FoolsContentData[] foolsDataCopy = data.FoolsDataArray;
        this.zoneFoolsData = new FoolsSaveData[foolsDataCopy.Length];
        for (int i = 0; i < zoneFoolsData.Length; i++)
        {
            this.zoneFoolsData[i] = new FoolsSaveData(foolsDataCopy[i]);
        }
        
        PrizeContentData[] prizeDataCopy = data.PrizeDataArray;
        this.zonePrizeData = new PrizeSaveData[prizeDataCopy.Length];
        for (int i = 0; i < zonePrizeData.Length; i++)
        {
            this.zonePrizeData[i] = new PrizeSaveData(prizeDataCopy[i]);
        }

        TalkingEntityContentData[] talkingEntityDataCopy = data.TalkingEntityDataArray;
        this.zoneTalkingEntityData = new TalkingEntitySaveData[talkingEntityDataCopy.Length];
        for (int i = 0; i < zoneTalkingEntityData.Length; i++)
        {
            this.zoneTalkingEntityData[i] = new TalkingEntitySaveData(talkingEntityDataCopy[i]);
        }

        MoneyChestContentData[] moneyChestDataCopy = data.MoneyChestDataArray;
        this.zonePrizeMoneyData = new MoneyChestSaveData[moneyChestDataCopy.Length];
        for (int i = 0; i < zonePrizeMoneyData.Length; i++)
        {
            this.zonePrizeMoneyData[i] = new MoneyChestSaveData(moneyChestDataCopy[i]);
        }
    }
}
#endregion

#region Zone Content Data
[Serializable]
public class EnemyBundleSaveData
{
    /// <summary>
    /// Parallel with enemycombatSlots: index i in both arrays describes the same enemy, stored by
    /// its asset name.
    /// </summary>
    public string[] enemyPathNames;
    public int[] enemycombatSlots;
    public string roarEvent;
    public int vsPresentationType;
    public string dialogueEventReference;
    public string musicEventReference;
    public bool isBundleDefeated;
    public int bundleDifficulty;
    public string bundleSpecialEnvironment;
    public string roomPrefabName;

    public EnemyBundleSaveData() { }
    
    /// <summary>
    /// BossType and Difficulty are stored as ints, and only the roarEvent string is kept from
    /// RoarReference.
    /// </summary>
    public EnemyBundleSaveData(EnemyCombatBundle data)
    {
        enemyPathNames = new string[data.Enemies.Length];
        enemycombatSlots = new int[data.Enemies.Length];
        for (int i = 0; i < enemyPathNames.Length; i++)
        {
            enemyPathNames[i] = data.Enemies[i].enemy.name;
            enemycombatSlots[i] = data.Enemies[i].combatSlot;
        }
        roarEvent = data.RoarReference.roarEvent;
        vsPresentationType = (int)data.BossType;
        dialogueEventReference = data.PreCombatDialogueReference;
        musicEventReference = data.MusicEventReference;
        isBundleDefeated = data.IsBundleDefeated;
        bundleDifficulty = (int)data.Difficulty;
        bundleSpecialEnvironment = data.SpecialEnvironment;
        roomPrefabName = data.RoomPrefabName;
    }
}

[Serializable]
public class ShopSaveData
{
    public string[] itemPathNames;
    /// <summary>
    /// Parallel with itemPathNames, one flag per shop slot.
    /// </summary>
    public bool[] itemsInShop;
    public bool hasBeenVisited;

    public ShopSaveData() { }
    
    public ShopSaveData(ShopContentData data)
    {
        this.itemPathNames = new string[data.shopItems.Length];
        this.itemsInShop = new bool[data.shopItems.Length];

        for (int i = 0; i < itemPathNames.Length; i++)
        {
            // A null slot is stored as an empty name with itemsInShop left false, so indices stay
            // aligned. For example, slots [A, null, B] become names ["A", "", "B"] and flags [A's
            // flag, false, B's flag].
            if (data.shopItems[i] == null)
            {
                itemPathNames[i] = "";
            }
            else
            {
                itemPathNames[i] = data.shopItems[i].item.name;
                itemsInShop[i] = data.shopItems[i].inShop;
            }
        }

        hasBeenVisited = data.HasBeenVisited;
    }
}

[Serializable]
public class FoolsSaveData
{
    /// <summary>
    /// The five arrays are parallel and share the length of data.fools.
    /// </summary>
    public string[] characterPathNames;
    public int[] ranks;
    public int[] firstAbilities;
    public int[] secondAbilities;
    public bool[] charactersInShop;

    public FoolsSaveData() { }
    
    public FoolsSaveData(FoolsContentData data)
    {
        int arraySize = data.fools.Length;
        this.characterPathNames = new string[arraySize];
        this.ranks = new int[arraySize];
        this.firstAbilities = new int[arraySize];
        this.secondAbilities = new int[arraySize];
        this.charactersInShop = new bool[arraySize];

        for (int i = 0; i < characterPathNames.Length; i++)
        {
            // A null fool is stored as an empty name. Its rank and ability entries stay 0 and its
            // in-shop flag stays false, so indices stay aligned.
            if (data.fools[i] == null)
            {
                characterPathNames[i] = "";
            }
            else
            {
                characterPathNames[i] = data.fools[i].character.name;
                ranks[i] = data.fools[i].rank;
                firstAbilities[i] = data.fools[i].firstAbility;
                secondAbilities[i] = data.fools[i].secondAbility;
                charactersInShop[i] = data.fools[i].inShop;
            }
        }
    }
}

[Serializable]
public class PrizeSaveData
{
    /// <summary>
    /// The prize is stored by asset name.
    /// </summary>
    public string prizePathName;
    public bool prizeIsOpen;
    public bool hasBeenVisited;

    public PrizeSaveData() { }
    
    public PrizeSaveData(PrizeContentData data)
    {
        this.prizePathName = data.prize.name;
        this.prizeIsOpen = data.IsOpen;
        this.hasBeenVisited = data.HasBeenVisited;
    }
}

[Serializable]
public class MoneyChestSaveData
{
    /// <summary>
    /// Only the amount and the open and visited flags are kept.
    /// </summary>
    public int money;
    public bool chestIsOpen;
    public bool hasBeenVisited;

    public MoneyChestSaveData() { }
    
    public MoneyChestSaveData(MoneyChestContentData data)
    {
        this.money = data.money;
        this.chestIsOpen = data.IsOpen;
        this.hasBeenVisited = data.HasBeenVisited;
    }
}

[Serializable]
public class TalkingEntitySaveData
{
    public string dialogue;
    public bool isGone;
    public bool hasBeenVisited;

    public TalkingEntitySaveData() { }
    
    public TalkingEntitySaveData(TalkingEntityContentData data)
    {
        this.dialogue = data.dialogue;
        this.isGone = data.IsGone;
        this.hasBeenVisited = data.HasBeenVisited;
    }
}
#endregion

#region Zone Deck Data
[Serializable]
public class CardSaveData
{
    /// <summary>
    /// This ID is what PileSaveData stores to refer to the card.
    /// </summary>
    public int cardID;
    public int idInfo;
    public int cardType;
    public int signType;
    public string roomPrefab;
    public bool hasBeenSolved;
    public int pilePosition;

    public CardSaveData() { }
    
    public CardSaveData(Card data)
    {
        this.cardID = data.CardID;
        this.idInfo = data.IDInfo;
        // CardType, SignIconType and PilePosition are each stored as an int.
        this.cardType = (int)data.CardType;
        this.signType = (int)data.SignIconType;
        this.roomPrefab = data.RoomPrefabName;
        this.hasBeenSolved = data.HasBeenSolved;
        this.pilePosition = (int)data.PilePosition;
    }
}

[Serializable]
public class PileSaveData
{
    /// <summary>
    /// Keeps only the IDs of the pile's cards, in the pile's order.
    /// </summary>
    public int[] cardIDs;

    public PileSaveData() { }
    
    public PileSaveData(Pile data)
    {
        this.cardIDs = new int[data.Cards.Length];
        for (int i = 0; i < cardIDs.Length; i++)
        {
            cardIDs[i] = data.Cards[i].CardID;
        }
    }
}
#endregion
