/*
 * Serializes PlayerSaveData for Easy Save 3 as a currency int, an array of CharacterSaveData and a
 * string array, and reads them back by name. The character array goes through
 * ES3UserType_CharacterSaveDataArray, so each character is written by that type's element
 * serializer.
 */
using UnityEngine;

#pragma warning disable

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("currency", "characterList", "itemPathNameList")]
	public class ES3UserType_PlayerSaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_PlayerSaveData() : base(typeof(PlayerSaveData)){ Instance = this; priority = 1;}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (PlayerSaveData)obj;
			
			writer.WriteProperty("currency", instance.currency, ES3Type_int.Instance);
			// ES3UserType_CharacterSaveDataArray.Instance must already exist when this runs, since
			// its static field is what gets passed.
			writer.WriteProperty("characterList", instance.characterList, ES3UserType_CharacterSaveDataArray.Instance);
			writer.WriteProperty("itemPathNameList", instance.itemPathNameList, ES3Type_StringArray.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (PlayerSaveData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{   
					
					case "currency":
						instance.currency = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "characterList":
						// The whole character array is rebuilt from the data and replaces the
						// field.
						instance.characterList = reader.Read<CharacterSaveData[]>(ES3UserType_CharacterSaveDataArray.Instance);
						break;
					case "itemPathNameList":
						instance.itemPathNameList = reader.Read<System.String[]>(ES3Type_StringArray.Instance);
						break;
					default:
						reader.Skip();
						// Skipping the value of an unknown name keeps later properties readable.
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new PlayerSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}



	public class ES3UserType_PlayerSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Takes ES3UserType_PlayerSaveData.Instance, set only once that type's constructor has
		/// run.
		/// </summary>
		public ES3UserType_PlayerSaveDataArray() : base(typeof(PlayerSaveData[]), ES3UserType_PlayerSaveData.Instance)
		{
			Instance = this;
		}
	}
}
