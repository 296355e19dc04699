/*
 * Maps PrizeSaveData to three Easy Save 3 properties, a path-name string and two flags, and reads
 * them back by name. The one-argument ReadObject creates the object and delegates the filling. The
 * array type reuses this type's static Instance.
 */
using UnityEngine;

#pragma warning disable

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("prizePathName", "prizeIsOpen", "hasBeenVisited")]
	public class ES3UserType_PrizeSaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_PrizeSaveData() : base(typeof(PrizeSaveData)){ Instance = this; priority = 1;}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (PrizeSaveData)obj;
			
			writer.WriteProperty("prizePathName", instance.prizePathName, ES3Type_string.Instance);
			writer.WriteProperty("prizeIsOpen", instance.prizeIsOpen, ES3Type_bool.Instance);
			writer.WriteProperty("hasBeenVisited", instance.hasBeenVisited, ES3Type_bool.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (PrizeSaveData)obj;
			// With names matched one by one, a save missing prizeIsOpen, for example, leaves that
			// flag at its initial value.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{   
					
					case "prizePathName":
						instance.prizePathName = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "prizeIsOpen":
						instance.prizeIsOpen = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "hasBeenVisited":
						instance.hasBeenVisited = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						// An unknown property's value is skipped so parsing continues with the
						// next name.
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new PrizeSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}



	public class ES3UserType_PrizeSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Receives null unless ES3UserType_PrizeSaveData was constructed beforehand.
		/// </summary>
		public ES3UserType_PrizeSaveDataArray() : base(typeof(PrizeSaveData[]), ES3UserType_PrizeSaveData.Instance)
		{
			Instance = this;
		}
	}
}
