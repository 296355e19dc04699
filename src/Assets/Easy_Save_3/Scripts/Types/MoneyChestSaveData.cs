/*
 * Maps MoneyChestSaveData to three Easy Save 3 properties, one int and two bools, and restores
 * them by name. The one-argument ReadObject makes a new object and fills it using the two-argument
 * overload. The array type reuses this type's static Instance for each element.
 */
using UnityEngine;

#pragma warning disable

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("money", "chestIsOpen", "hasBeenVisited")]
	public class ES3UserType_MoneyChestSaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_MoneyChestSaveData() : base(typeof(MoneyChestSaveData)){ Instance = this; priority = 1;}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (MoneyChestSaveData)obj;
			
			writer.WriteProperty("money", instance.money, ES3Type_int.Instance);
			writer.WriteProperty("chestIsOpen", instance.chestIsOpen, ES3Type_bool.Instance);
			writer.WriteProperty("hasBeenVisited", instance.hasBeenVisited, ES3Type_bool.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (MoneyChestSaveData)obj;
			// Suppose a save holds only money and chestIsOpen. Then hasBeenVisited keeps whatever
			// value the object started with.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{   
					
					case "money":
						instance.money = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "chestIsOpen":
						instance.chestIsOpen = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "hasBeenVisited":
						instance.hasBeenVisited = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						// An unknown property's value is skipped so the remaining names are still
						// read correctly.
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new MoneyChestSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}



	public class ES3UserType_MoneyChestSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Null is passed here unless ES3UserType_MoneyChestSaveData has already been constructed.
		/// </summary>
		public ES3UserType_MoneyChestSaveDataArray() : base(typeof(MoneyChestSaveData[]), ES3UserType_MoneyChestSaveData.Instance)
		{
			Instance = this;
		}
	}
}
