/*
 * Overworld event calls, plus four tutorial ids in a second enum.
 */
using UnityEngine;

public enum OverworldTriggerCalls
{
    FlavourNPCTalked,
    PrizeChestDirectOpened,
    MoneyChestOpened,
    ShopItemAcquired,
    AfterBadEasyEnding,
}

public enum OverworldTutorialID
{
    FirstFlavourNPC, FirstItem, FirstMoneyChest, BadEasyEnding
}
