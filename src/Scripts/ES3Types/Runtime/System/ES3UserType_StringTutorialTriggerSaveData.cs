/*
 * Teaches Easy Save 3 to write and read StringTutorialTriggerSaveData as three named properties:
 * two strings and the hasTriggered flag. A second type does the same for
 * StringTutorialTriggerSaveData[]. Each constructor stores itself in a static Instance, which
 * other types pass to WriteProperty or Read. The array type reads the element type's Instance
 * inside its own constructor, so it keeps whatever value that field held at that moment.
 */
using UnityEngine;
using UnityEngine.Scripting;
using System;
using ES3Internal;

namespace ES3Types
{
	[Preserve, ES3Properties(new string[]{"compareString", "startNode", "hasTriggered"})]
	public class ES3UserType_StringTutorialTriggerSaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_StringTutorialTriggerSaveData() : base(typeof(StringTutorialTriggerSaveData)){Instance = this; priority = 1;}


		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (StringTutorialTriggerSaveData)obj;
			
			writer.WriteProperty("compareString", instance.compareString, ES3Type_string.Instance);
			writer.WriteProperty("startNode", instance.startNode, ES3Type_string.Instance);
			writer.WriteProperty("hasTriggered", instance.hasTriggered, ES3Type_bool.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (StringTutorialTriggerSaveData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					case "compareString":
						instance.compareString = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "startNode":
						instance.startNode = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "hasTriggered":
						instance.hasTriggered = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					// Properties match by name in any order. Unknown names are skipped, and a name
					// absent from the data leaves its field unchanged.
					default:
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			// A fresh object is built and then filled by the overload above.
			var instance = new StringTutorialTriggerSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	public class ES3UserType_StringTutorialTriggerSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_StringTutorialTriggerSaveDataArray() : base(typeof(StringTutorialTriggerSaveData[]), ES3UserType_StringTutorialTriggerSaveData.Instance)
		{
			Instance = this;
		}
	}
}
