/*
 * Holds shared combat and timing constants and the notification name strings, grouped by area. It
 * also has two classifiers: GetBasicDamageTypeFromAmount turns a damage amount into a DamageType
 * band, and GetCardTypeGroup sorts CardType values into CardTypeGroup. Notification names are
 * plain strings, so changing a value here changes the name for every use of the field, but not for
 * any text that spells the string out directly.
 */
namespace Tools
{
    using UnityEngine;

    public class Utils
    {
        #region Vars

        /// <summary>
        /// The mana damage percentage is a float, while the overflow percentage is an int.
        /// </summary>
        public static readonly float characterDamagePercentagePerManaCost = 10f;
        public static readonly int characterDamagePercentagePerManaOverflow = 2;
        /// <summary>
        /// luckyBluePercentage is 40 against a maximum of 100 held in luckyBlueMaxPercentage.
        /// </summary>
        public static readonly int luckyBlueMaxPercentage = 100;
        public static readonly int luckyBluePercentage = 40;
        public static readonly int luckyBlueAmount = 1;
        public static readonly int enemyManaAmount = 2;
        public static readonly int characterManaAmount = 1;
        public static readonly float miscTimer = 0.3f;
        public static readonly float damageSoundTimeDelay = 0.5f;
        public static readonly float foolsSoundDelay = 0.25f;
        public static readonly float ditchCharacterDelay = 0.25f;
        public static readonly float animationWaitTimer = 0.2f;

        #endregion

        #region Notifiers

        // Player
        public static readonly string playerInputLockNtf = "PlayerInputLock";
        public static readonly string playerInputUnlockNtf = "PlayerInputUnlock";
        // Audio
        public static readonly string musicEventNtf = "MusicEventReceived";
        // Overworld
        public static readonly string roomtravelNtf = "TravelToRoom";
        public static readonly string enemyCombatNtf = "EnterEnemyCombat";
        public static readonly string bossCombatNtf = "EnterBossCombat";
        public static readonly string openBonfireNtf = "OpenBonfireMenu";
        public static readonly string openPrizeChestNtf = "OpenPrizeChest";
        public static readonly string openMoneyChestNtf = "OpenMoneyChest";
        public static readonly string openShopNtf = "OpenShopMenu";
        public static readonly string openFoolsNtf = "OpenFoolsMenu";
        public static readonly string changeZoneNtf = "ChangeZone";
        // UI
        public static readonly string rankUpNtf = "RankUpCharacter";
        public static readonly string buyFoolNtf = "BuyFoolCharacter";
        public static readonly string buyShopItemNtf = "BuyShopItem";
        /// <summary>
        /// exchangeItems and exchangeCharacters, like the Map and Miscellaneous names below, lack
        /// the Ntf suffix but belong to the same notifier group.
        /// </summary>
        public static readonly string exchangeItems = "ExchangeItems";
        public static readonly string exchangeCharacters = "ExchangeCharacters";
        public static readonly string unequipAllItemsNtf = "UnequipAllItems";
        public static readonly string showConfirmDialogNtf = "ShowConfirmDialog";
        public static readonly string startDraggingNtf = "StartDragging";
        public static readonly string endDraggingNtf = "EndDragging";
        public static readonly string handleDropNtf = "HandleDrop";
        public static readonly string ditchDraggableNtf = "DitchDraggable";
        public static readonly string handleExtraDropNtf = "HandleExtraDrop";
        public static readonly string startOccupiedLockNtf = "StartOccupiedLock";
        public static readonly string endOccupiedLockNtf = "EndOccupiedLock";
        // Dialogue
        public static readonly string startDialogNtf = "StartDialog";
        public static readonly string endDialogNtf = "EndDialog";
        public static readonly string startCustomDialogNtf = "StartCustomDialog";
        public static readonly string startDialogConversationNtf = "StartDialogConversation";
        // Map
        public static readonly string boschClick = "BoschClicked";
        public static readonly string selectPortalCard = "SelectPortalCard";
        // Miscelaneous
        public static readonly string updateCharacterVisuals = "UpdateCharacterVisuals";
        public static readonly string updateCurrencyUI = "UpdateCurrencyUI";
        public static readonly string triggerOWTutorial = "TryTriggerOWTutorial";
        // Save Game System
        public static readonly string saveGameNtf = "FullSaveGame";
        // Options
        public static readonly string setTimerNtf = "SetTimerOptions";
        public static readonly string setAttackAnimationsNtf = "SetAttackAnimationsOptions";
        // Steam
        public static readonly string steamOverlayNtf = "OnSteamOverlayActive";
        // FOOM Gym
        public static readonly string pauseTriggerNtf = "OnPauseTriggered";
        public static readonly string dialogueTriggerNtf = "OnDialogueTriggered";
        public static readonly string settingsTriggerNtf = "OnSettingsTriggered";
        // Tutorial
        public static readonly string tutorialStartNtf = "OnTutorialStart";
        public static readonly string tutorialCombatEndNtf = "OnTutorialCombatEnd";
        /// <summary>
        /// The string "OnTravelEnd" has no "Tutorial" in it, unlike the other two tutorial names.
        /// </summary>
        public static readonly string tutorialTravelEndNtf = "OnTravelEnd";

        #endregion

        /// <summary>
        /// The checks run from the highest band down, so each amount matches the first band it
        /// exceeds: 16 and above give Deadly, 10–15 Heavy, 4–9 Normal and 1–3 Weak, while 0 or any
        /// negative amount gives None. For example, 9 gives Normal and 10 gives Heavy.
        /// </summary>
        public static DamageType GetBasicDamageTypeFromAmount(int amount)
        {
            if (amount > 15)
                return DamageType.Deadly;
            if (amount > 9)
                return DamageType.Heavy;
            if (amount > 3)
                return DamageType.Normal;
            if (amount > 0)
                return DamageType.Weak;

            return DamageType.None;
        }

        /// <summary>
        /// Boss and the three enemy difficulties form Enemies; shop and fools events form
        /// SellingPoints; prize and money chest events form Prizes; free fool and flavour cards
        /// form Encounters. Any CardType not listed, including ones added later, falls to Misc.
        /// </summary>
        public static CardTypeGroup GetCardTypeGroup(CardType type)
        {
            switch (type)
            {
                case CardType.Quest:
                    return CardTypeGroup.Quest;
                case CardType.Boss:
                case CardType.EnemyEasy:
                case CardType.EnemyMedium:
                case CardType.EnemyHard:
                    return CardTypeGroup.Enemies;
                case CardType.EventShop:
                case CardType.EventFools:
                    return CardTypeGroup.SellingPoints;
                case CardType.EventPrize:
                case CardType.EventMoneyChest:
                    return CardTypeGroup.Prizes;
                case CardType.EventFreeFool:
                case CardType.Flavour:
                    return CardTypeGroup.Encounters;
                default:
                    return CardTypeGroup.Misc;
            }
        }
    }
}
