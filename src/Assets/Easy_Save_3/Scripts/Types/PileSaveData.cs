/*
 * Stores PileSaveData for Easy Save 3 as a single int array of card IDs and restores it by name,
 * with a companion type for arrays of piles.
 */
using UnityEngine;

#pragma warning disable

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("cardIDs")]
	public class ES3UserType_PileSaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_PileSaveData() : base(typeof(PileSaveData)){ Instance = this; priority = 1;}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (PileSaveData)obj;
			
			writer.WriteProperty("cardIDs", instance.cardIDs, ES3Type_intArray.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (PileSaveData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{   
					
					case "cardIDs":
						// The stored array replaces cardIDs as a whole rather than adding to it.
						instance.cardIDs = reader.Read<System.Int32[]>(ES3Type_intArray.Instance);
						break;
					default:
						// An unknown property has its value skipped so the reader stays aligned.
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new PileSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}



	public class ES3UserType_PileSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Uses the element type's static Instance, which stays null until ES3UserType_PileSaveData
		/// is constructed.
		/// </summary>
		public ES3UserType_PileSaveDataArray() : base(typeof(PileSaveData[]), ES3UserType_PileSaveData.Instance)
		{
			Instance = this;
		}
	}
}
