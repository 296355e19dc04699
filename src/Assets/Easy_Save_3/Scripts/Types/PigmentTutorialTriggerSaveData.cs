/*
 * Writes PigmentTutorialTriggerSaveData to Easy Save 3 as an int type code, a start-node string
 * and a triggered flag, then reads them back by name. A new object is created by the one-argument
 * ReadObject and filled by the other overload. The array type wraps this type's static Instance.
 */
using UnityEngine;

#pragma warning disable

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("pigmentType", "startNode", "hasTriggered")]
	public class ES3UserType_PigmentTutorialTriggerSaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_PigmentTutorialTriggerSaveData() : base(typeof(PigmentTutorialTriggerSaveData)){ Instance = this; priority = 1;}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (PigmentTutorialTriggerSaveData)obj;
			
			writer.WriteProperty("pigmentType", instance.pigmentType, ES3Type_int.Instance);
			writer.WriteProperty("startNode", instance.startNode, ES3Type_string.Instance);
			writer.WriteProperty("hasTriggered", instance.hasTriggered, ES3Type_bool.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (PigmentTutorialTriggerSaveData)obj;
			// Matching goes by name, so a property missing from the save leaves its field
			// unchanged.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{   
					
					case "pigmentType":
						instance.pigmentType = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "startNode":
						// The string is stored as-is, with no check that it is non-empty.
						instance.startNode = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "hasTriggered":
						instance.hasTriggered = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						// Skipping an unrecognised property's value keeps the reader in step with
						// the rest.
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new PigmentTutorialTriggerSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}



	public class ES3UserType_PigmentTutorialTriggerSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// Relies on ES3UserType_PigmentTutorialTriggerSaveData.Instance having been set first.
		/// </summary>
		public ES3UserType_PigmentTutorialTriggerSaveDataArray() : base(typeof(PigmentTutorialTriggerSaveData[]), ES3UserType_PigmentTutorialTriggerSaveData.Instance)
		{
			Instance = this;
		}
	}
}
