/*
 * Saves and loads RunInGameSaveData with Easy Save 3 as four collections: a string set and three
 * string-keyed dictionaries. One of the dictionaries holds Yarn.Value entries. Writing resolves
 * each collection's ES3Type through ES3TypeMgr by Type. Reading lets the reader infer it from the
 * generic argument. Properties are matched by name, so missing ones leave their fields as they
 * were.
 */
using UnityEngine;
using System.Collections.Generic;

#pragma warning disable

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("visitedNodes", "dialogueVariables", "intRunData", "boolRunData")]
	public class ES3UserType_RunInGameSaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_RunInGameSaveData() : base(typeof(RunInGameSaveData)){ Instance = this; priority = 1;}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (RunInGameSaveData)obj;
			
			writer.WriteProperty("visitedNodes", instance.visitedNodes, ES3Internal.ES3TypeMgr.GetES3Type(typeof(HashSet<System.String>)));
			// The Yarn.Value dictionary's ES3Type is resolved by the manager from the full generic
			// type, covering both key and value.
			writer.WriteProperty("dialogueVariables", instance.dialogueVariables, ES3Internal.ES3TypeMgr.GetES3Type(typeof(Dictionary<System.String, Yarn.Value>)));
			writer.WriteProperty("intRunData", instance.intRunData, ES3Internal.ES3TypeMgr.GetES3Type(typeof(Dictionary<System.String, System.Int32>)));
			writer.WriteProperty("boolRunData", instance.boolRunData, ES3Internal.ES3TypeMgr.GetES3Type(typeof(Dictionary<System.String, System.Boolean>)));
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (RunInGameSaveData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{   
					
					case "visitedNodes":
						// Reading without an explicit ES3Type makes the reader choose one from
						// HashSet<string>, consistent with the write side's lookup.
						instance.visitedNodes = reader.Read<System.Collections.Generic.HashSet<System.String>>();
						break;
					case "dialogueVariables":
						// The dictionary is read as a whole and replaces the field rather than
						// merging into it.
						instance.dialogueVariables = reader.Read<System.Collections.Generic.Dictionary<System.String, Yarn.Value>>();
						break;
					case "intRunData":
						instance.intRunData = reader.Read<System.Collections.Generic.Dictionary<System.String, System.Int32>>();
						break;
					case "boolRunData":
						instance.boolRunData = reader.Read<System.Collections.Generic.Dictionary<System.String, System.Boolean>>();
						break;
					default:
						// Skipping an unrecognised value keeps the reader positioned for the
						// remaining properties.
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new RunInGameSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}



	public class ES3UserType_RunInGameSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Depends on ES3UserType_RunInGameSaveData.Instance already being assigned.
		/// </summary>
		public ES3UserType_RunInGameSaveDataArray() : base(typeof(RunInGameSaveData[]), ES3UserType_RunInGameSaveData.Instance)
		{
			Instance = this;
		}
	}
}
