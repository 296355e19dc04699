// Easy Save 3 type for the project's EnemyBundleSaveData: writes and reads its fields (and EnemyBundleSaveData[] arrays) by name.
using UnityEngine;
using UnityEngine.Scripting;
using ES3Internal;

namespace ES3Types
{
	/// <summary>
	/// The ten names here, the WriteProperty keys and the case labels must match exactly, including
	/// the spelling of enemycombatSlots; changing one leaves that field unread from saves written
	/// under the old name.
	/// </summary>
	[Preserve, ES3Properties(new string[]{"enemyPathNames", "enemycombatSlots", "roarEvent", "vsPresentationType", "dialogueEventReference", "musicEventReference", "isBundleDefeated", "bundleDifficulty", "bundleSpecialEnvironment", "roomPrefabName"})]
	public class ES3UserType_EnemyBundleSaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		// Instance stays null until this constructor runs; the array type below reads it when it
		// is built.
		public ES3UserType_EnemyBundleSaveData() : base(typeof(EnemyBundleSaveData)){Instance = this; priority = 1;}


		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (EnemyBundleSaveData)obj;
			
			// enemyPathNames and enemycombatSlots are written as whole arrays with the
			// string-array and int-array types; ReadObject assigns each field a new array read
			// from the save rather than filling the existing one.
			writer.WriteProperty("enemyPathNames", instance.enemyPathNames, ES3Type_StringArray.Instance);
			writer.WriteProperty("enemycombatSlots", instance.enemycombatSlots, ES3Type_intArray.Instance);
			writer.WriteProperty("roarEvent", instance.roarEvent, ES3Type_string.Instance);
			// vsPresentationType and bundleDifficulty are stored as plain ints, and the reader
			// assigns them back as Int32.
			writer.WriteProperty("vsPresentationType", instance.vsPresentationType, ES3Type_int.Instance);
			writer.WriteProperty("dialogueEventReference", instance.dialogueEventReference, ES3Type_string.Instance);
			writer.WriteProperty("musicEventReference", instance.musicEventReference, ES3Type_string.Instance);
			writer.WriteProperty("isBundleDefeated", instance.isBundleDefeated, ES3Type_bool.Instance);
			writer.WriteProperty("bundleDifficulty", instance.bundleDifficulty, ES3Type_int.Instance);
			writer.WriteProperty("bundleSpecialEnvironment", instance.bundleSpecialEnvironment, ES3Type_string.Instance);
			writer.WriteProperty("roomPrefabName", instance.roomPrefabName, ES3Type_string.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (EnemyBundleSaveData)obj;
			// Each property found in the save is assigned on its own, in the save's order, so
			// fields absent from the save keep their current values.
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					case "enemyPathNames":
						instance.enemyPathNames = reader.Read<System.String[]>(ES3Type_StringArray.Instance);
						break;
					case "enemycombatSlots":
						instance.enemycombatSlots = reader.Read<System.Int32[]>(ES3Type_intArray.Instance);
						break;
					case "roarEvent":
						instance.roarEvent = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "vsPresentationType":
						instance.vsPresentationType = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "dialogueEventReference":
						instance.dialogueEventReference = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "musicEventReference":
						instance.musicEventReference = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "isBundleDefeated":
						instance.isBundleDefeated = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "bundleDifficulty":
						instance.bundleDifficulty = reader.Read<System.Int32>(ES3Type_int.Instance);
						break;
					case "bundleSpecialEnvironment":
						instance.bundleSpecialEnvironment = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "roomPrefabName":
						instance.roomPrefabName = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					// Any name not matched above is skipped, so a save holding an extra property
					// still loads the rest of the bundle.
					default:
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			// Builds an EnemyBundleSaveData with its parameterless constructor and fills it;
			// fields absent from the save keep that constructor's values.
			var instance = new EnemyBundleSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	public class ES3UserType_EnemyBundleSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		/// <summary>
		/// The element type comes from ES3UserType_EnemyBundleSaveData.Instance at construction
		/// time, so it is null if that type has not been created yet.
		/// </summary>
		public ES3UserType_EnemyBundleSaveDataArray() : base(typeof(EnemyBundleSaveData[]), ES3UserType_EnemyBundleSaveData.Instance)
		{
			Instance = this;
		}
	}
}
