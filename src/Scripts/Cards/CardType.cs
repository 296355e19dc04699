using UnityEngine;

/// <summary>
/// Values are grouped by hundreds: enemies 100-102, events 200-204, Flavour 300. Quest and Shop
/// share 0, so a switch can name only one of them.
/// </summary>
public enum CardType
{
    Quest = 0,
    Shop = Quest, // former name of Quest: a talking entity's card, as EventFreeFool and Flavour
    Boss = 50,
    /// <summary>
    /// EnemyMedium and EnemyHard follow on as 101 and 102.
    /// </summary>
    EnemyEasy = 100, EnemyMedium, EnemyHard,
    /// <summary>
    /// EventFools is 201, EventPrize 202, EventMoneyChest 203 and EventFreeFool 204.
    /// </summary>
    EventShop = 200, EventFools, EventPrize, EventMoneyChest, EventFreeFool,
    Flavour = 300,
}
