/*
 * Converts FieldTutorialTriggerSaveData to and from Easy Save 3 data as four named properties, and
 * adds a companion type for arrays of it. WriteObject emits the properties in a fixed order.
 * ReadObject matches them back by name, so the order in the data does not matter. The array type
 * takes this type's static Instance as its element type, so this type must be constructed first.
 */
using UnityEngine;

#pragma warning disable

namespace ES3Types
{
	[UnityEngine.Scripting.Preserve]
	[ES3PropertiesAttribute("fieldType", "characterDialogueStartNode", "enemyDialogueStartNode", "hasTriggered")]
	public class ES3UserType_FieldTutorialTriggerSaveData : ES3ObjectType
	{
		/// <summary>
		/// Null until the constructor below runs. The array type reads it as its element type.
		/// </summary>
		public static ES3Type Instance = null;

		public ES3UserType_FieldTutorialTriggerSaveData() : base(typeof(FieldTutorialTriggerSaveData)){ Instance = this; priority = 1;}

		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (FieldTutorialTriggerSaveData)obj;
			
			writer.WriteProperty("fieldType", instance.fieldType, ES3Type_int.Instance);
			writer.WriteProperty("characterDialogueStartNode", instance.characterDialogueStartNode, ES3Type_string.Instance);
			writer.WriteProperty("enemyDialogueStartNode", instance.enemyDialogueStartNode, ES3Type_string.Instance);
			writer.WriteProperty("hasTriggered", instance.hasTriggered, ES3Type_bool.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (FieldTutorialTriggerSaveData)obj;
			// Each stored property is matched by name. A property missing from the data leaves its
			// field at the value the instance already held.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{   
					
					case "fieldType":
						instance.fieldType = reader.Read<System.Int32>(ES3Type_int.Instance);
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
						// An unrecognised name has its value skipped, so the reader stays aligned
						// for the properties that follow.
						reader.Skip();
						break;
				}
			}
		}

		/// <summary>
		/// Builds a new object and fills it through the overload above. Any property absent from
		/// the data keeps the parameterless constructor's value.
		/// </summary>
		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new FieldTutorialTriggerSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}



	public class ES3UserType_FieldTutorialTriggerSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_FieldTutorialTriggerSaveDataArray() : base(typeof(FieldTutorialTriggerSaveData[]), ES3UserType_FieldTutorialTriggerSaveData.Instance)
		{
			Instance = this;
		}
	}
}
