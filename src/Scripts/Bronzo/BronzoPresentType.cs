/*
 * Names four kinds of present: small money, big money, a shop item or a treasure item.
 */
using UnityEngine;

public enum BronzoPresentType
{
    SmallMoney,
    BigMoney,
    ShopItem,
    TreasureItem,
}
