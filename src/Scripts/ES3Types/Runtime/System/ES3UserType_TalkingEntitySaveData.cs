/*
 * Easy Save 3 type for TalkingEntitySaveData, stored as the string dialogue and the flags isGone
 * and hasBeenVisited, with a matching type for TalkingEntitySaveData[]. Building either type
 * publishes it through its static Instance, which other ES3 types pass as the serializer. The
 * array type captures the element Instance in its constructor. Reading creates a new object and
 * fills it field by field from the stored property names.
 */
using UnityEngine;
using UnityEngine.Scripting;
using System;
using ES3Internal;

namespace ES3Types
{
	[Preserve, ES3Properties(new string[]{"dialogue", "isGone", "hasBeenVisited"})]
	public class ES3UserType_TalkingEntitySaveData : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_TalkingEntitySaveData() : base(typeof(TalkingEntitySaveData)){Instance = this; priority = 1;}


		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (TalkingEntitySaveData)obj;
			
			writer.WriteProperty("dialogue", instance.dialogue, ES3Type_string.Instance);
			writer.WriteProperty("isGone", instance.isGone, ES3Type_bool.Instance);
			writer.WriteProperty("hasBeenVisited", instance.hasBeenVisited, ES3Type_bool.Instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (TalkingEntitySaveData)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					case "dialogue":
						instance.dialogue = reader.Read<System.String>(ES3Type_string.Instance);
						break;
					case "isGone":
						instance.isGone = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					case "hasBeenVisited":
						instance.hasBeenVisited = reader.Read<System.Boolean>(ES3Type_bool.Instance);
						break;
					// Any other stored name is skipped so the rest still loads. A name missing
					// from the save leaves that field as it already was.
					default:
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			var instance = new TalkingEntitySaveData();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	public class ES3UserType_TalkingEntitySaveDataArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_TalkingEntitySaveDataArray() : base(typeof(TalkingEntitySaveData[]), ES3UserType_TalkingEntitySaveData.Instance)
		{
			Instance = this;
		}
	}
}
