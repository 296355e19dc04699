using UnityEngine;

public enum CardType
{
    Quest = 0,
    Boss = 50,
    EnemyEasy = 100, EnemyMedium, EnemyHard,
    EventShop = 200, EventFools, EventPrize, EventMoneyChest, EventFreeFool,
    Flavour = 300,
}
