/*
 * Converts StatusTutorialTriggerSaveData to and from Easy Save 3 as four named properties: an int
 * status code, two dialogue start-node strings and a triggered flag. Reads match names rather than
 * positions. The one-argument ReadObject builds a new object and delegates the filling. The array
 * type reuses this type's static Instance, so this type must exist first.
 */
using UnityEngine;

#pragma warning disable

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("statusType", "characterDialogueStartNode", "enemyDialogueStartNode", "hasTriggered")]
	public class ES3UserType_StatusTutorialTriggerSaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_StatusTutorialTriggerSaveData() : base(typeof(StatusTutorialTriggerSaveData)){ Instance = this; priority = 1;}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (StatusTutorialTriggerSaveData)obj;
			
			writer.WriteProperty("statusType", instance.statusType, ES3Type_int.Instance);
			writer.WriteProperty("characterDialogueStartNode", instance.characterDialogueStartNode, ES3Type_string.Instance);
			writer.WriteProperty("enemyDialogueStartNode", instance.enemyDialogueStartNode, ES3Type_string.Instance);
			writer.WriteProperty("hasTriggered", instance.hasTriggered, ES3Type_bool.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (StatusTutorialTriggerSaveData)obj;
			// A property missing from the save, for example enemyDialogueStartNode, keeps the
			// value the object already held.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{   
					
					case "statusType":
						instance.statusType = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "characterDialogueStartNode":
						instance.characterDialogueStartNode = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "enemyDialogueStartNode":
						instance.enemyDialogueStartNode = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "hasTriggered":
						instance.hasTriggered = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						// Skipping an unrecognised property's value keeps the reader in step for
						// later names.
						reader.Skip();
						break;
				}
			}
		}

		/// <summary>
		/// Any field absent from the data keeps the parameterless constructor's value.
		/// </summary>
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new StatusTutorialTriggerSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}



	public class ES3UserType_StatusTutorialTriggerSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// The element type passed here is null unless ES3UserType_StatusTutorialTriggerSaveData
		/// has been constructed.
		/// </summary>
		public ES3UserType_StatusTutorialTriggerSaveDataArray() : base(typeof(StatusTutorialTriggerSaveData[]), ES3UserType_StatusTutorialTriggerSaveData.Instance)
		{
			Instance = this;
		}
	}
}
