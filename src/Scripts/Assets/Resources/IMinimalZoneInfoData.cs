/*
 * Zone lookup that returns content for each room kind by int id; enemy and boss fights share
 * EnemyCombatBundle but use separate getters.
 */
using UnityEngine;

public interface IMinimalZoneInfoData
{
    EnemyCombatBundle GetEnemyCombatBundle(int id);
    EnemyCombatBundle GetBossCombatBundle(int id);
    ShopContentData GetShopData(int id);
    FoolsContentData GetFoolsData(int id);
    PrizeContentData GetPrizeData(int id);
    MoneyChestContentData GetMoneyChestData(int id);
    TalkingEntityContentData GetTalkingEntityData(int id);
}
