/*
 * Holds fixed tuning numbers for unlock and payment thresholds, the exact string names of game
 * functions, commands and variables, and three helpers for Bronzo payments and presents. The names
 * are plain strings, so any lookup that uses them must match the text here exactly; changing a
 * value renames it for every user of the field. AmountToPayBronzo maps a float level onto the
 * amountToPayBronzo price table. GetBronzoPresentType rolls a present kind, and GetBronzoMoney
 * takes a kind, such as the one that roll returns, and rolls a money amount for it.
 */
namespace Tools
{
    using UnityEngine;

    public class DataUtils
    {
        /// <summary>
        /// The numeric thresholds below are static readonly, so each is set once when the type
        /// initializes and can't be reassigned at run time.
        /// </summary>
        public static readonly int amountToPayAnton = 10;
        public static readonly int amountMembersKilledForSplig = 1;
        public static readonly int amountCombatsWonForPearl = 40;
        public static readonly int amountNoHitCombatForGriffin = 3;
        public static readonly int percentageForCharacterKillForLongLiver = 3;
        public static readonly int amountMusicManKilledForKleiver = 20;
        public static readonly int amountCharactersKilledForCranes = 20;
        public static readonly int amountInRunCasualtiesForAgon = 0;
        public static readonly int amountUngodKilledForRags = 1;
        public static readonly int percentageForDiscardItemForSmokeStacks = 1;
        public static readonly int amountToPayBimini = 50;
        public static readonly int mordrakeUnlockAmount = 93;
        public static readonly int amountToPayFogs = 20;

        /// <summary>
        /// Price per Bronzo level, where index 0 is level 1; with five entries the valid levels are
        /// 1 to 5, and AmountToPayBronzo clamps into that range.
        /// </summary>
        public static readonly int[] amountToPayBronzo = new int[] { 2, 25, 50, 100, 300 };

        // Functions

        public static readonly string gameIntFunction = "GetGameIntData";
        /// <summary>
        /// The Function names read values and the Command names perform actions; both are looked up
        /// by these exact strings.
        /// </summary>
        public static readonly string gameBoolFunction = "GetGameBoolData";
        public static readonly string setGameBoolCommand = "SetGameBoolData";

        public static readonly string payAntonCommand = "PayAnton";
        public static readonly string payBronzoCommand = "PayBronzo";
        public static readonly string resetBronzoCommand = "ResetBronzo";
        public static readonly string askCliveCommand = "AskClive";
        public static readonly string questCompletedFunction = "QuestCompleted";
        public static readonly string enemyTimesKilledFunction = "EnemyTimesKilled";
        public static readonly string amountToPayAntonFunction = "AntonPayAmount";
        public static readonly string amountToUnlockPearlFunction = "PearlUnlockAmount";
        public static readonly string percentageForCharacterKillForLongLiverFunction = "LongLiverBasePercentageAmount";
        public static readonly string amountToUnlockKleiverFunction = "KleiverUnlockAmount";
        public static readonly string amountToUnlockCranesFunction = "CranesUnlockAmount";
        public static readonly string amountToUnlockRagsFunction = "RagsUnlockAmount";
        public static readonly string percentageForDiscarditemForSmokeStacksFunction = "SmokeStacksBasePercentageAmount";
        public static readonly string amountToPayBiminiFunction = "BiminiPayAmount";
        public static readonly string amountToPayBronzoFunction = "BronzoPayAmount";
        public static readonly string amountForMordrakeFunction = "MordrakeUnlockAmount";
        public static readonly string amountToPayFogsFunction = "FogsPayAmount";
        public static readonly string randomChanceFunction = "TryRandomChance";

        // Variables

        public static readonly string combatsWonVar = "CombatsWon";
        public static readonly string askedCliveTimesVar = "TimesAskedClive";
        public static readonly string charactersKilledVar = "TimesCharactersKilled";
        public static readonly string discardedItemsVar = "TimesDiscardedItems";
        public static readonly string noCasualtiesVar = "NoCasualties";
        public static readonly string lostGamesVar = "LostGames";
        public static readonly string desertCompletedVar = "DesertCompleted";
        public static readonly string cliffsCompletedVar = "CliffsCompleted";
        public static readonly string gardenCompletedVar = "GardenCompleted";
        public static readonly string antonPayedVar = "AntonPayed";
        public static readonly string bronzoPayedVar = "BronzoPayed";

        public static readonly string visitFunction = "Visited";

        /// <summary>
        /// The run-scoped names from here on sit beside the game-scoped ones above; runIntFunction
        /// and runBoolFunction read run data, while gameIntFunction and gameBoolFunction read game
        /// data.
        /// </summary>
        public static readonly string runIntFunction = "GetRunIntData";
        public static readonly string runBoolFunction = "GetRunBoolData";
        public static readonly string removeCurrencyCommand = "RemoveCurrency";
        public static readonly string hireCharacterCommand = "HireCharacter";
        public static readonly string hideRoomNPCsCommand = "HideRoomNPCs";
        public static readonly string countInvFunction = "PlayerItemCount";
        public static readonly string countCurrencyFunction = "PlayerCurrency";
        public static readonly string countPartyFunction = "PlayerPartyCount";

        public static readonly string amountToUnlockSpligFunction = "SpligUnlockAmount";
        public static readonly string amountToUnlockGriffinFunction = "GriffinUnlockAmount";
        public static readonly string amountToUnlockAgonFunction = "AgonUnlockAmount";

        public static readonly string charActPartyFunction = "CharacterInActiveParty";
        public static readonly string charPartyFunction = "CharacterInParty";
        public static readonly string hasPartySpaceFunction = "HasPartySpace";
        public static readonly string itemInvFunction = "ItemInInventory";
        public static readonly string singleCombatPartyKilledVar = "PartyKilledSingleCombat";
        public static readonly string charactersKilledInRunVar = "TimesCharactersKilledInRun";
        public static readonly string discardedItemsInRunVar = "TimesDiscardedItemsInRun";
        public static readonly string abandonedMembersVar = "AbandonedMembers";
        public static readonly string combatsWonNoHitVar = "CombatsWonNoHit";
        public static readonly string hasCasualtiesVar = "HasCasualties";
        public static readonly string bronzoTimeTravelVar = "DidTimeTravelOnBronzo";
        public static readonly string saveProgressCommand = "SaveProgress";
        public static readonly string UnlockContentCommand = "Unlock";
        public static readonly string SwapNextZoneBossCommand = "SwapNextZoneBoss";
        public static readonly string LoadNextProperSceneCommand = "LoadNextProperScene";
        public static readonly string PopUpDamgeCommand = "PopUpDamage";
        public static readonly string generateBronzoPresentCommand = "GenerateBronzoPresent";
        public static readonly string achievementUnlockedFunction = "AchievementCount";

        /// <summary>
        /// Rounds the level to the nearest int and clamps it into 1..Length, so out-of-range levels
        /// get the first or last price. For example, 2.6 rounds to 3 and gives index 2, a price of
        /// 50; 0 or a negative value clamps to 1 and gives 2; 9 clamps to 5 and gives 300.
        /// Mathf.RoundToInt rounds halves to even, so 2.5 becomes 2 and gives 25.
        /// </summary>
        public static int AmountToPayBronzo(float bronzoLevelFloat)
        {
            // Returns 0 for a missing or empty table so that the clamp and index below never run
            // against zero entries.
            if (amountToPayBronzo == null || amountToPayBronzo.Length == 0)
                return 0;

            int bronzoLevel = Mathf.RoundToInt(bronzoLevelFloat);
            // Without the clamp, a level of 0 would read index -1 and a level above 5 would read
            // past the end.
            bronzoLevel = Mathf.Clamp(bronzoLevel, 1, amountToPayBronzo.Length);

            return amountToPayBronzo[bronzoLevel - 1];
        }

        /// <summary>
        /// Random.Range with int bounds excludes the upper bound, so rand is 0 to 99. The checks
        /// run in order: 0–29 gives SmallMoney (30%), 30–69 BigMoney (40%), 70–94 ShopItem (25%)
        /// and 95–99 TreasureItem (5%).
        /// </summary>
        public static BronzoPresentType GetBronzoPresentType()
        {
            int rand = Random.Range(0, 100);

            if (rand < 30)
                return BronzoPresentType.SmallMoney;
            if (rand < 70)
                return BronzoPresentType.BigMoney;
            if (rand < 95)
                return BronzoPresentType.ShopItem;

            return BronzoPresentType.TreasureItem;
        }

        public static int GetBronzoMoney(BronzoPresentType type)
        {
            // The int Random.Range excludes its maximum, so BigMoney yields 7 to 12 and every
            // other type, including the item types, yields 1 to 6.
            return type == BronzoPresentType.BigMoney ? Random.Range(7, 13) : Random.Range(1, 7);
        }
    }
}
