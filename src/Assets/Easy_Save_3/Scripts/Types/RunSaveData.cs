/*
 * Serializes RunSaveData for Easy Save 3, the root that nests several other types in this folder.
 * Zone decks go through the ZoneDeckSaveData array type. The player goes through
 * ES3UserType_PlayerSaveData, which in turn writes characters. In-game data goes through
 * ES3UserType_RunInGameSaveData. Three sets use manager-resolved types, and two ints plus a float
 * are written directly. The nested types are reached through their static Instance fields, so they
 * must be constructed before a run is written or read.
 */
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("zoneDeckData", "playerSaveData", "inGameData", "entitiesInRun", "prizesInRun", "shopItemsInRun", "currentZoneID", "currentCardID", "timer")]
	public class ES3UserType_RunSaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_RunSaveData() : base(typeof(RunSaveData)){ Instance = this; priority = 1;}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (RunSaveData)obj;
			
			// Each nested write hands off to the referenced type's WriteObject, which emits that
			// object's own named properties.
			writer.WriteProperty("zoneDeckData", instance.zoneDeckData, ES3UserType_ZoneDeckSaveDataArray.Instance);
			writer.WriteProperty("playerSaveData", instance.playerSaveData, ES3UserType_PlayerSaveData.Instance);
			writer.WriteProperty("inGameData", instance.inGameData, ES3UserType_RunInGameSaveData.Instance);
			// The set of EntityIDs is serialized through whatever ES3Type the manager finds for
			// HashSet<EntityIDs>.
			writer.WriteProperty("entitiesInRun", instance.entitiesInRun, ES3Internal.ES3TypeMgr.GetES3Type(typeof(HashSet<EntityIDs>)));
			writer.WriteProperty("prizesInRun", instance.prizesInRun, ES3Internal.ES3TypeMgr.GetES3Type(typeof(HashSet<System.String>)));
			writer.WriteProperty("shopItemsInRun", instance.shopItemsInRun, ES3Internal.ES3TypeMgr.GetES3Type(typeof(HashSet<System.String>)));
			writer.WriteProperty("currentZoneID", instance.currentZoneID, ES3Type_int.Instance);
			writer.WriteProperty("currentCardID", instance.currentCardID, ES3Type_int.Instance);
			writer.WriteProperty("timer", instance.timer, ES3Type_float.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (RunSaveData)obj;
			// Names are matched individually, so a save missing, say, timer keeps the float the
			// instance already had.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{   
					
					case "zoneDeckData":
						instance.zoneDeckData = reader.Read<ZoneDeckSaveData[]>(ES3UserType_ZoneDeckSaveDataArray.Instance);
						break;
					case "playerSaveData":
						// The nested player object is built by ES3UserType_PlayerSaveData, which
						// creates a fresh PlayerSaveData rather than filling an existing one.
						instance.playerSaveData = reader.Read<PlayerSaveData>(ES3UserType_PlayerSaveData.Instance);
						break;
					case "inGameData":
						instance.inGameData = reader.Read<RunInGameSaveData>(ES3UserType_RunInGameSaveData.Instance);
						break;
					case "entitiesInRun":
						instance.entitiesInRun = reader.Read<System.Collections.Generic.HashSet<EntityIDs>>();
						break;
					case "prizesInRun":
						instance.prizesInRun = reader.Read<System.Collections.Generic.HashSet<System.String>>();
						break;
					case "shopItemsInRun":
						instance.shopItemsInRun = reader.Read<System.Collections.Generic.HashSet<System.String>>();
						break;
					case "currentZoneID":
						instance.currentZoneID = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "currentCardID":
						instance.currentCardID = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "timer":
						instance.timer = reader.Read<System.Single>(ES3Type_float.Instance);
						break;
					default:
						// Skipping an unknown property's value, including nested data, keeps the
						// reader aligned for the next name.
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new RunSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}



	public class ES3UserType_RunSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Passes ES3UserType_RunSaveData.Instance, which is null until that type has been
		/// constructed.
		/// </summary>
		public ES3UserType_RunSaveDataArray() : base(typeof(RunSaveData[]), ES3UserType_RunSaveData.Instance)
		{
			Instance = this;
		}
	}
}
