/*
 * Saves and loads Yarn.Value for Easy Save 3 by naming ten of its non-public members. Five are
 * written with WritePrivateField and five with WritePrivateProperty. Together they cover the
 * value's type, a float number, a variable name, a string and a bool. Reading walks the stored
 * names and sets each member back by the same name through SetPrivateField or SetPrivateProperty,
 * so every written name needs a matching case to round-trip. An array type for Yarn.Value[] is
 * built on the element type's static Instance.
 */
using UnityEngine;
using UnityEngine.Scripting;
using System;
using ES3Internal;

namespace ES3Types
{
	[Preserve, ES3Properties(new string[]{"<type>k__BackingField", "<NumberValue>k__BackingField", "<VariableName>k__BackingField", "<StringValue>k__BackingField", "<BoolValue>k__BackingField", "type", "NumberValue", "VariableName", "StringValue", "BoolValue"})]
	public class ES3UserType_Value : ES3ObjectType
	{
		public static ES3Type Instance = null;

		public ES3UserType_Value() : base(typeof(Yarn.Value)){Instance = this; priority = 1;}


		protected override void WriteObject(object obj, ES3Writer writer)
		{
			var instance = (Yarn.Value)obj;
			
			// Each call names the member and passes the whole instance; the value is looked up on
			// it by that name.
			writer.WritePrivateField("<type>k__BackingField", instance);
			writer.WritePrivateField("<NumberValue>k__BackingField", instance);
			writer.WritePrivateField("<VariableName>k__BackingField", instance);
			writer.WritePrivateField("<StringValue>k__BackingField", instance);
			writer.WritePrivateField("<BoolValue>k__BackingField", instance);
			writer.WritePrivateProperty("type", instance);
			writer.WritePrivateProperty("NumberValue", instance);
			writer.WritePrivateProperty("VariableName", instance);
			writer.WritePrivateProperty("StringValue", instance);
			writer.WritePrivateProperty("BoolValue", instance);
		}

		protected override void ReadObject<T>(ES3Reader reader, object obj)
		{
			var instance = (Yarn.Value)obj;
			foreach(string propertyName in reader.Properties)
			{
				switch(propertyName)
				{
					case "<type>k__BackingField":
						// No ES3Type is passed to Read here, so the T given decides how the value
						// is read. It must match the type written under that name, for example
						// Single for NumberValue.
						reader.SetPrivateField("<type>k__BackingField", reader.Read<Yarn.Value.Type>(), instance);
						break;
					case "<NumberValue>k__BackingField":
						reader.SetPrivateField("<NumberValue>k__BackingField", reader.Read<System.Single>(), instance);
						break;
					case "<VariableName>k__BackingField":
						reader.SetPrivateField("<VariableName>k__BackingField", reader.Read<System.String>(), instance);
						break;
					case "<StringValue>k__BackingField":
						reader.SetPrivateField("<StringValue>k__BackingField", reader.Read<System.String>(), instance);
						break;
					case "<BoolValue>k__BackingField":
						reader.SetPrivateField("<BoolValue>k__BackingField", reader.Read<System.Boolean>(), instance);
						break;
					case "type":
						reader.SetPrivateProperty("type", reader.Read<Yarn.Value.Type>(), instance);
						break;
					case "NumberValue":
						reader.SetPrivateProperty("NumberValue", reader.Read<System.Single>(), instance);
						break;
					case "VariableName":
						reader.SetPrivateProperty("VariableName", reader.Read<System.String>(), instance);
						break;
					case "StringValue":
						reader.SetPrivateProperty("StringValue", reader.Read<System.String>(), instance);
						break;
					case "BoolValue":
						reader.SetPrivateProperty("BoolValue", reader.Read<System.Boolean>(), instance);
						break;
					default:
						// Any other name is skipped, so a save holding extra members still loads.
						reader.Skip();
						break;
				}
			}
		}

		protected override object ReadObject<T>(ES3Reader reader)
		{
			// Yarn.Value is built with its parameterless constructor and then overwritten member
			// by member.
			var instance = new Yarn.Value();
			ReadObject<T>(reader, instance);
			return instance;
		}
	}

	public class ES3UserType_ValueArray : ES3ArrayType
	{
		public static ES3Type Instance;

		public ES3UserType_ValueArray() : base(typeof(Yarn.Value[]), ES3UserType_Value.Instance)
		{
			Instance = this;
		}
	}
}
