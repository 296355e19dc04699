/*
 * Serializes FoolsSaveData for Easy Save 3 as five array-valued properties and reads them back by
 * name. Three of the arrays hold ints, one holds strings and one holds bools. The one-argument
 * ReadObject creates a fresh object and hands it to the overload that fills an existing one. A
 * second type handles FoolsSaveData[] by wrapping this type's static Instance.
 */
using UnityEngine;

#pragma warning disable

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("characterPathNames", "ranks", "firstAbilities", "secondAbilities", "charactersInShop")]
	public class ES3UserType_FoolsSaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_FoolsSaveData() : base(typeof(FoolsSaveData)){ Instance = this; priority = 1;}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (FoolsSaveData)obj;
			
			writer.WriteProperty("characterPathNames", instance.characterPathNames, ES3Type_StringArray.Instance);
			writer.WriteProperty("ranks", instance.ranks, ES3Type_intArray.Instance);
			writer.WriteProperty("firstAbilities", instance.firstAbilities, ES3Type_intArray.Instance);
			writer.WriteProperty("secondAbilities", instance.secondAbilities, ES3Type_intArray.Instance);
			writer.WriteProperty("charactersInShop", instance.charactersInShop, ES3Type_boolArray.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (FoolsSaveData)obj;
			// Each array read here replaces its field outright, with whatever length the data
			// holds. Nothing relates the lengths of the five arrays to one another.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{   
					
					case "characterPathNames":
						instance.characterPathNames = reader.Read<System.String[]>(ES3Type_StringArray.Instance);
						break;
					case "ranks":
						instance.ranks = reader.Read<System.Int32[]>(ES3Type_intArray.Instance);
						break;
					case "firstAbilities":
						instance.firstAbilities = reader.Read<System.Int32[]>(ES3Type_intArray.Instance);
						break;
					case "secondAbilities":
						instance.secondAbilities = reader.Read<System.Int32[]>(ES3Type_intArray.Instance);
						break;
					case "charactersInShop":
						instance.charactersInShop = reader.Read<System.Boolean[]>(ES3Type_boolArray.Instance);
						break;
					default:
						// Skipping the value of an unknown name keeps the reader positioned
						// correctly for the next property.
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new FoolsSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}



	public class ES3UserType_FoolsSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Passes ES3UserType_FoolsSaveData.Instance, which is null unless that type has already
		/// been constructed.
		/// </summary>
		public ES3UserType_FoolsSaveDataArray() : base(typeof(FoolsSaveData[]), ES3UserType_FoolsSaveData.Instance)
		{
			Instance = this;
		}
	}
}
