// Easy Save 3 type for the project's BasicTutorialTriggerSaveData: writes and reads its fields (and BasicTutorialTriggerSaveData[] arrays) by name.
using UnityEngine;
using UnityEngine.Scripting;
using ES3Internal;

namespace ES3Types
{
	/// <summary>
	/// The names listed here, the WriteProperty keys and the case labels must stay identical; a
	/// renamed key sends the saved value to the default branch, where it is skipped.
	/// </summary>
	[Preserve, ES3Properties(new string[]{"startNode", "hasTriggered"})]
	public class ES3UserType_BasicTutorialTriggerSaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		// Instance stays null until this constructor runs, and the array type below reads it in
		// its own constructor, so this type must be created first.
		public ES3UserType_BasicTutorialTriggerSaveData() : base(typeof(BasicTutorialTriggerSaveData)){Instance = this; priority = 1;}


		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (BasicTutorialTriggerSaveData)obj;
			
			writer.WriteProperty("startNode", instance.startNode, ES3Type_string.Instance);
			writer.WriteProperty("hasTriggered", instance.hasTriggered, ES3Type_bool.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (BasicTutorialTriggerSaveData)obj;
			// Properties are matched by name in whatever order the save holds them; a property
			// missing from the save leaves that field as it was.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					case "startNode":
						instance.startNode = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "hasTriggered":
						instance.hasTriggered = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					default:
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new BasicTutorialTriggerSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	public class ES3UserType_BasicTutorialTriggerSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_BasicTutorialTriggerSaveDataArray() : base(typeof(BasicTutorialTriggerSaveData[]), ES3UserType_BasicTutorialTriggerSaveData.Instance)
		{
			Instance = this;
		}
	}
}
