/*
 * Maps ShopSaveData to Easy Save 3 as a string array, a bool array and a visited flag, and
 * restores them by name. The one-argument ReadObject creates the object and fills it through the
 * overload. An array type wraps this type's static Instance.
 */
using UnityEngine;

#pragma warning disable

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("itemPathNames", "itemsInShop", "hasBeenVisited")]
	public class ES3UserType_ShopSaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_ShopSaveData() : base(typeof(ShopSaveData)){ Instance = this; priority = 1;}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (ShopSaveData)obj;
			
			writer.WriteProperty("itemPathNames", instance.itemPathNames, ES3Type_StringArray.Instance);
			writer.WriteProperty("itemsInShop", instance.itemsInShop, ES3Type_boolArray.Instance);
			writer.WriteProperty("hasBeenVisited", instance.hasBeenVisited, ES3Type_bool.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (ShopSaveData)obj;
			// Each property is handled by name, so one missing from the data leaves its field
			// unchanged.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{   
					
					case "itemPathNames":
						// Both arrays are read independently, each taking the length stored for
						// it.
						instance.itemPathNames = reader.Read<System.String[]>(ES3Type_StringArray.Instance);
						break;
					case "itemsInShop":
						instance.itemsInShop = reader.Read<System.Boolean[]>(ES3Type_boolArray.Instance);
						break;
					case "hasBeenVisited":
						instance.hasBeenVisited = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						reader.Skip();
						// An unknown name's value is skipped so the following properties still
						// parse.
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new ShopSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}



	public class ES3UserType_ShopSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Uses ES3UserType_ShopSaveData.Instance, set only by that type's constructor.
		/// </summary>
		public ES3UserType_ShopSaveDataArray() : base(typeof(ShopSaveData[]), ES3UserType_ShopSaveData.Instance)
		{
			Instance = this;
		}
	}
}
