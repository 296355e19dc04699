/*
 * Writes and reads TutorialSaveData for Easy Save 3 as eight named properties. Each one is handed
 * to the ES3 type for its field: pigment, basic or string trigger types for single tutorials, and
 * array types for the status and field effect lists. Writing and reading use the same names, so a
 * renamed property must change in WriteObject, in the switch and in the ES3Properties list
 * together, or it will not round-trip. The nested types are reached only through their static
 * Instance fields, so this type depends on those being set when it runs.
 */
using UnityEngine;
using UnityEngine.Scripting;
using ES3Internal;

namespace ES3Types
{
	[Preserve, ES3Properties(new string[]{"colorHealthTutorial", "maxHealthTutorial", "overflowTutorial", "deathTutorial", "nowakDeathTutorial", "bigEnemiesTutorial", "statusEffectTutorials", "fieldEffectTutorials"})]
	public class ES3UserType_TutorialSaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		// Each construction replaces the static Instance with the newest object and sets priority
		// 1 on the base type.
		public ES3UserType_TutorialSaveData() : base(typeof(TutorialSaveData)){Instance = this; priority = 1;}


		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (TutorialSaveData)obj;
			
			// Each property pairs the field with the ES3 type that serializes it. The maxHealth,
			// overflow, death and bigEnemies tutorials all share the basic trigger type.
			writer.WriteProperty("colorHealthTutorial", instance.colorHealthTutorial, ES3UserType_PigmentTutorialTriggerSaveData.Instance);
			writer.WriteProperty("maxHealthTutorial", instance.maxHealthTutorial, ES3UserType_BasicTutorialTriggerSaveData.Instance);
			writer.WriteProperty("overflowTutorial", instance.overflowTutorial, ES3UserType_BasicTutorialTriggerSaveData.Instance);
			writer.WriteProperty("deathTutorial", instance.deathTutorial, ES3UserType_BasicTutorialTriggerSaveData.Instance);
			writer.WriteProperty("nowakDeathTutorial", instance.nowakDeathTutorial, ES3UserType_StringTutorialTriggerSaveData.Instance);
			writer.WriteProperty("bigEnemiesTutorial", instance.bigEnemiesTutorial, ES3UserType_BasicTutorialTriggerSaveData.Instance);
			// The two tutorial lists go through array types, which serialize each element with
			// their element type.
			writer.WriteProperty("statusEffectTutorials", instance.statusEffectTutorials, ES3UserType_StatusTutorialTriggerSaveDataArray.Instance);
			writer.WriteProperty("fieldEffectTutorials", instance.fieldEffectTutorials, ES3UserType_FieldTutorialTriggerSaveDataArray.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (TutorialSaveData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					case "colorHealthTutorial":
						instance.colorHealthTutorial = reader.Read<PigmentTutorialTriggerSaveData>(ES3UserType_PigmentTutorialTriggerSaveData.Instance);
						break;
					case "maxHealthTutorial":
						instance.maxHealthTutorial = reader.Read<BasicTutorialTriggerSaveData>(ES3UserType_BasicTutorialTriggerSaveData.Instance);
						break;
					case "overflowTutorial":
						instance.overflowTutorial = reader.Read<BasicTutorialTriggerSaveData>(ES3UserType_BasicTutorialTriggerSaveData.Instance);
						break;
					case "deathTutorial":
						instance.deathTutorial = reader.Read<BasicTutorialTriggerSaveData>(ES3UserType_BasicTutorialTriggerSaveData.Instance);
						break;
					case "nowakDeathTutorial":
						instance.nowakDeathTutorial = reader.Read<StringTutorialTriggerSaveData>(ES3UserType_StringTutorialTriggerSaveData.Instance);
						break;
					case "bigEnemiesTutorial":
						instance.bigEnemiesTutorial = reader.Read<BasicTutorialTriggerSaveData>(ES3UserType_BasicTutorialTriggerSaveData.Instance);
						break;
					case "statusEffectTutorials":
						instance.statusEffectTutorials = reader.Read<StatusTutorialTriggerSaveData[]>(ES3UserType_StatusTutorialTriggerSaveDataArray.Instance);
						break;
					case "fieldEffectTutorials":
						instance.fieldEffectTutorials = reader.Read<FieldTutorialTriggerSaveData[]>(ES3UserType_FieldTutorialTriggerSaveDataArray.Instance);
						break;
					// Unrecognized names are skipped. A tutorial absent from the save keeps
					// whatever value the object held before reading.
					default:
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			// The new object starts with whatever TutorialSaveData's parameterless constructor
			// sets; only saved properties overwrite it.
			var instance = new TutorialSaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	public class ES3UserType_TutorialSaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_TutorialSaveDataArray() : base(typeof(TutorialSaveData[]), ES3UserType_TutorialSaveData.Instance)
		{
			Instance = this;
		}
	}
}
