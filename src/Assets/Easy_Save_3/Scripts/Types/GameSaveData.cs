/*
 * Saves and loads GameSaveData with Easy Save 3 as three string sets and four string-keyed
 * dictionaries. Unlike the simpler types, it keeps no fixed ES3Type for these collections. The
 * write side asks ES3TypeMgr for one per generic type on every call. The read side leaves the
 * reader to resolve the type from the type argument. Reading goes by property name, so missing
 * entries leave their fields untouched.
 */
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("unlockedCharacters", "unlockedItems", "completedQuests", "enemiesKilled", "charactersKilled", "intGameData", "boolGameData")]
	public class ES3UserType_GameSaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_GameSaveData() : base(typeof(GameSaveData)){ Instance = this; priority = 1;}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (GameSaveData)obj;
			
			// The HashSet<string> type is looked up from its Type on each write rather than
			// stored. The same lookup serves all three set-valued properties.
			writer.WriteProperty("unlockedCharacters", instance.unlockedCharacters, ES3Internal.ES3TypeMgr.GetES3Type(typeof(HashSet<System.String>)));
			writer.WriteProperty("unlockedItems", instance.unlockedItems, ES3Internal.ES3TypeMgr.GetES3Type(typeof(HashSet<System.String>)));
			writer.WriteProperty("completedQuests", instance.completedQuests, ES3Internal.ES3TypeMgr.GetES3Type(typeof(HashSet<System.String>)));
			// Values are EnemyKilledSaveData objects, written through whatever ES3Type the manager
			// resolves for the dictionary.
			writer.WriteProperty("enemiesKilled", instance.enemiesKilled, ES3Internal.ES3TypeMgr.GetES3Type(typeof(Dictionary<System.String, EnemyKilledSaveData>)));
			writer.WriteProperty("charactersKilled", instance.charactersKilled, ES3Internal.ES3TypeMgr.GetES3Type(typeof(Dictionary<System.String, System.Int32>)));
			writer.WriteProperty("intGameData", instance.intGameData, ES3Internal.ES3TypeMgr.GetES3Type(typeof(Dictionary<System.String, System.Int32>)));
			writer.WriteProperty("boolGameData", instance.boolGameData, ES3Internal.ES3TypeMgr.GetES3Type(typeof(Dictionary<System.String, System.Boolean>)));
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (GameSaveData)obj;
			// Data written with fewer or differently ordered properties still loads, because each
			// name is handled on its own.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{   
					
					case "unlockedCharacters":
						// No ES3Type is passed here, so the reader derives it from the generic
						// argument, the same collection type the write side looked up.
						instance.unlockedCharacters = reader.Read<System.Collections.Generic.HashSet<System.String>>();
						break;
					case "unlockedItems":
						instance.unlockedItems = reader.Read<System.Collections.Generic.HashSet<System.String>>();
						break;
					case "completedQuests":
						instance.completedQuests = reader.Read<System.Collections.Generic.HashSet<System.String>>();
						break;
					case "enemiesKilled":
						instance.enemiesKilled = reader.Read<System.Collections.Generic.Dictionary<System.String, EnemyKilledSaveData>>();
						break;
					case "charactersKilled":
						instance.charactersKilled = reader.Read<System.Collections.Generic.Dictionary<System.String, System.Int32>>();
						break;
					case "intGameData":
						instance.intGameData = reader.Read<System.Collections.Generic.Dictionary<System.String, System.Int32>>();
						break;
					case "boolGameData":
						instance.boolGameData = reader.Read<System.Collections.Generic.Dictionary<System.String, System.Boolean>>();
						break;
					default:
						// Skipping an unknown name's value keeps the reader aligned for later
						// properties.
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new GameSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}



	public class ES3UserType_GameSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Depends on ES3UserType_GameSaveData.Instance already being set by that type's
		/// constructor.
		/// </summary>
		public ES3UserType_GameSaveDataArray() : base(typeof(GameSaveData[]), ES3UserType_GameSaveData.Instance)
		{
			Instance = this;
		}
	}
}
