// Easy Save 3 type for the project's CharacterSaveData: writes and reads its fields (and CharacterSaveData[] arrays) by name.
using UnityEngine;
using UnityEngine.Scripting;
using ES3Internal;

namespace ES3Types
{
	/// <summary>
	/// ES3Properties lists the member names this type saves. They must match the keys used in
	/// WriteObject and ReadObject.
	/// </summary>
	[Preserve, ES3Properties(new string[]{"characterPathName", "isMainCharacter", "itemSlot", "partySlot", "rank", "firstAbility", "secondAbility", "currentHealth"})]
	public class ES3UserType_CharacterSaveData : ES3ObjectType
	{
		// The constructor sets this field. The array type below reads it when it is constructed.
		public static ES3Type Instance = null;

		public ES3UserType_CharacterSaveData() : base(typeof(CharacterSaveData)){Instance = this; priority = 1;}


		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (CharacterSaveData)obj;
			
			// Each field is written under its own name with the matching Easy Save primitive type.
			// These names are the keys that ReadObject switches on, so renaming one on either side
			// breaks loading of that field.
			writer.WriteProperty("characterPathName", instance.characterPathName, ES3Type_string.Instance);
			writer.WriteProperty("isMainCharacter", instance.isMainCharacter, ES3Type_bool.Instance);
			writer.WriteProperty("itemSlot", instance.itemSlot, ES3Type_int.Instance);
			writer.WriteProperty("partySlot", instance.partySlot, ES3Type_int.Instance);
			writer.WriteProperty("rank", instance.rank, ES3Type_int.Instance);
			writer.WriteProperty("firstAbility", instance.firstAbility, ES3Type_int.Instance);
			writer.WriteProperty("secondAbility", instance.secondAbility, ES3Type_int.Instance);
			writer.WriteProperty("currentHealth", instance.currentHealth, ES3Type_int.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (CharacterSaveData)obj;
			// Properties are handled in whatever order the save holds them. A field the save does
			// not contain keeps the value it already has on the instance.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					case "characterPathName":
						instance.characterPathName = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "isMainCharacter":
						instance.isMainCharacter = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "itemSlot":
						instance.itemSlot = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "partySlot":
						instance.partySlot = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "rank":
						instance.rank = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "firstAbility":
						instance.firstAbility = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "secondAbility":
						instance.secondAbility = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "currentHealth":
						instance.currentHealth = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					default:
						// Keys with no matching case are skipped, so saves with extra fields still
						// load. A field saved under an old name loses its value.
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			// A new object is built first and then filled in place by the overload above. Fields
			// missing from the save keep the constructor's defaults.
			var instance = new CharacterSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	public class ES3UserType_CharacterSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// The element type is taken from ES3UserType_CharacterSaveData.Instance as it stands when
		/// this constructor runs. That type must therefore already be constructed, or the array
		/// type gets a null element type.
		/// </summary>
		public ES3UserType_CharacterSaveDataArray() : base(typeof(CharacterSaveData[]), ES3UserType_CharacterSaveData.Instance)
		{
			Instance = this;
		}
	}
}
