// Easy Save 3 type for the project's CardSaveData: writes and reads its fields (and CardSaveData[] arrays) by name.
using UnityEngine;
using UnityEngine.Scripting;
using ES3Internal;

namespace ES3Types
{
	/// <summary>
	/// These seven names, the WriteProperty keys and the case labels must match exactly; a key
	/// changed in only one place leaves that field unread from saves.
	/// </summary>
	[Preserve, ES3Properties(new string[]{"cardID", "idInfo", "cardType", "signType", "roomPrefab", "hasBeenSolved", "pilePosition"})]
	public class ES3UserType_CardSaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		// Instance stays null until this constructor runs; the array type below reads it when it
		// is built.
		public ES3UserType_CardSaveData() : base(typeof(CardSaveData)){Instance = this; priority = 1;}


		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (CardSaveData)obj;
			
			// cardID, idInfo, cardType, signType and pilePosition are all written with the int
			// type and read back as Int32, so the writer and reader types must change together.
			writer.WriteProperty("cardID", instance.cardID, ES3Type_int.Instance);
			writer.WriteProperty("idInfo", instance.idInfo, ES3Type_int.Instance);
			writer.WriteProperty("cardType", instance.cardType, ES3Type_int.Instance);
			writer.WriteProperty("signType", instance.signType, ES3Type_int.Instance);
			writer.WriteProperty("roomPrefab", instance.roomPrefab, ES3Type_string.Instance);
			writer.WriteProperty("hasBeenSolved", instance.hasBeenSolved, ES3Type_bool.Instance);
			writer.WriteProperty("pilePosition", instance.pilePosition, ES3Type_int.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (CardSaveData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					case "cardID":
						instance.cardID = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "idInfo":
						instance.idInfo = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "cardType":
						instance.cardType = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "signType":
						instance.signType = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "roomPrefab":
						instance.roomPrefab = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "hasBeenSolved":
						instance.hasBeenSolved = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "pilePosition":
						instance.pilePosition = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					// Any name not matched above is skipped, so a save holding an extra property
					// still loads the rest of the card.
					default:
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			// Builds a CardSaveData with its parameterless constructor and fills it; fields absent
			// from the save keep that constructor's values.
			var instance = new CardSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	public class ES3UserType_CardSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// The element type comes from ES3UserType_CardSaveData.Instance at construction time, so
		/// it is null if that type has not been created yet.
		/// </summary>
		public ES3UserType_CardSaveDataArray() : base(typeof(CardSaveData[]), ES3UserType_CardSaveData.Instance)
		{
			Instance = this;
		}
	}
}
