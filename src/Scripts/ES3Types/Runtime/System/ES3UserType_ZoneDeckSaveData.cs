/*
 * Serializes ZoneDeckSaveData for Easy Save 3: a zone database name followed by nine arrays. The
 * arrays cover enemy and boss bundles, shops, fools, prizes, money chests, talking entities, piles
 * and cards. Each array goes through its own ES3 array type's static Instance. Enemy and boss
 * bundles share the EnemyBundleSaveData array type. Reading matches stored property names to
 * fields, so the order in which properties were written does not matter.
 */
using UnityEngine;
using UnityEngine.Scripting;
using System;
using ES3Internal;

namespace ES3Types
{
	[Preserve, ES3Properties(new string[]{"zoneDBName", "zoneEnemyBundles", "zoneBossBundles", "zoneShopData", "zoneFoolsData", "zonePrizeData", "zonePrizeMoneyData", "zoneTalkingEntityData", "zonePiles", "zoneCards"})]
	public class ES3UserType_ZoneDeckSaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		// The constructor stores this object as Instance; ES3UserType_ZoneDeckSaveDataArray reads
		// that field when it is constructed.
		public ES3UserType_ZoneDeckSaveData() : base(typeof(ZoneDeckSaveData)){Instance = this; priority = 1;}


		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (ZoneDeckSaveData)obj;
			
			writer.WriteProperty("zoneDBName", instance.zoneDBName, ES3Type_string.Instance);
			// Enemy and boss bundles use the same array type, so both share one element format and
			// differ only by property name.
			writer.WriteProperty("zoneEnemyBundles", instance.zoneEnemyBundles, ES3UserType_EnemyBundleSaveDataArray.Instance);
			writer.WriteProperty("zoneBossBundles", instance.zoneBossBundles, ES3UserType_EnemyBundleSaveDataArray.Instance);
			writer.WriteProperty("zoneShopData", instance.zoneShopData, ES3UserType_ShopSaveDataArray.Instance);
			writer.WriteProperty("zoneFoolsData", instance.zoneFoolsData, ES3UserType_FoolsSaveDataArray.Instance);
			writer.WriteProperty("zonePrizeData", instance.zonePrizeData, ES3UserType_PrizeSaveDataArray.Instance);
			writer.WriteProperty("zonePrizeMoneyData", instance.zonePrizeMoneyData, ES3UserType_MoneyChestSaveDataArray.Instance);
			// Talking entities use ES3UserType_TalkingEntitySaveDataArray, whose elements carry
			// dialogue, isGone and hasBeenVisited.
			writer.WriteProperty("zoneTalkingEntityData", instance.zoneTalkingEntityData, ES3UserType_TalkingEntitySaveDataArray.Instance);
			writer.WriteProperty("zonePiles", instance.zonePiles, ES3UserType_PileSaveDataArray.Instance);
			writer.WriteProperty("zoneCards", instance.zoneCards, ES3UserType_CardSaveDataArray.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (ZoneDeckSaveData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					case "zoneDBName":
						instance.zoneDBName = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "zoneEnemyBundles":
						instance.zoneEnemyBundles = reader.Read<EnemyBundleSaveData[]>(ES3UserType_EnemyBundleSaveDataArray.Instance);
						break;
					case "zoneBossBundles":
						instance.zoneBossBundles = reader.Read<EnemyBundleSaveData[]>(ES3UserType_EnemyBundleSaveDataArray.Instance);
						break;
					case "zoneShopData":
						instance.zoneShopData = reader.Read<ShopSaveData[]>(ES3UserType_ShopSaveDataArray.Instance);
						break;
					case "zoneFoolsData":
						instance.zoneFoolsData = reader.Read<FoolsSaveData[]>(ES3UserType_FoolsSaveDataArray.Instance);
						break;
					case "zonePrizeData":
						instance.zonePrizeData = reader.Read<PrizeSaveData[]>(ES3UserType_PrizeSaveDataArray.Instance);
						break;
					case "zonePrizeMoneyData":
						instance.zonePrizeMoneyData = reader.Read<MoneyChestSaveData[]>(ES3UserType_MoneyChestSaveDataArray.Instance);
						break;
					case "zoneTalkingEntityData":
						instance.zoneTalkingEntityData = reader.Read<TalkingEntitySaveData[]>(ES3UserType_TalkingEntitySaveDataArray.Instance);
						break;
					case "zonePiles":
						instance.zonePiles = reader.Read<PileSaveData[]>(ES3UserType_PileSaveDataArray.Instance);
						break;
					case "zoneCards":
						instance.zoneCards = reader.Read<CardSaveData[]>(ES3UserType_CardSaveDataArray.Instance);
						break;
					// A name not in this switch is skipped. An array missing from the save leaves
					// its field as the object had it; for a new object, that is whatever
					// ZoneDeckSaveData's constructor sets.
					default:
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new ZoneDeckSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	public class ES3UserType_ZoneDeckSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Passes the element type's Instance as it stands at construction time. If the element
		/// type has not been constructed yet, that value is still null.
		/// </summary>
		public ES3UserType_ZoneDeckSaveDataArray() : base(typeof(ZoneDeckSaveData[]), ES3UserType_ZoneDeckSaveData.Instance)
		{
			Instance = this;
		}
	}
}
