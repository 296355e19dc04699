/*
 * Overworld layout slot kinds; Character is an alias that shares PartyMemberSlot's value of 0.
 */
using UnityEngine;

public enum OWLayoutType
{
    PartyMemberSlot,
    PartySlot,
    ItemSlot,
    LootSlot,
    ExchangeItemSlot,
    OutsiderSlot,
    ExchangeMemberSlot,
    Character = PartyMemberSlot,
}
