/// <summary>
/// Extra-info panels in numbered blocks: None is 0, the party block runs 1 to 4, fools is 11 and
/// 12, and exchange runs 21 to 27.
/// </summary>
public enum OverworldExtraInfoType
{
    None,

    PartyInventoryItem,
    PartyInfoItem,
    PartyInfoPassive,
    PartyInfoAbility,

    FoolsInfoPassive = 11,
    FoolsInfoAbility,

    ExInventoryItem = 21,
    ExLootItem,

    ExMemberInfo,
    ExOutsiderInfo,

    ExInfoItem,
    ExInfoPassive,
    ExInfoAbility,

}

/// <summary>
/// Hide categories that match the show blocks above.
/// </summary>
public enum OverworldHideExtraInfoType
{
    None, PartyHide, FoolsHide, ExItemHide, ExCharacterHide
}
