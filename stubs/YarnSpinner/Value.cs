// Stand-in for Yarn Spinner 1.x's Yarn.Value, Line, OptionSet, Command and function delegates: the values and
// messages the dialogue runner hands to the game (variables, functions, lines, options, commands).
using System;
using System.Globalization;

namespace Yarn
{
    public delegate object ReturningFunction(Value[] parameters);

    public class Value : IComparable<Value>
    {
        public enum Type { Number, String, Bool, Variable, Null }

        public static readonly Value NULL = new Value();

        // Auto-properties: their backing fields are what ES3UserType_Value saves by name.
        public Type type { get; internal set; }
        internal float NumberValue { get; private set; }
        internal string VariableName { get; set; }
        internal string StringValue { get; private set; }
        internal bool BoolValue { get; private set; }

        public Value() : this(null) { }

        public Value(object value)
        {
            switch (value)
            {
                case null: type = Type.Null; break;
                case Value v:
                    type = v.type; NumberValue = v.NumberValue; VariableName = v.VariableName;
                    StringValue = v.StringValue; BoolValue = v.BoolValue; break;
                case string s: type = Type.String; StringValue = s; break;
                case bool b: type = Type.Bool; BoolValue = b; break;
                case Enum e: type = Type.Number; NumberValue = Convert.ToSingle(e); break;
                case IConvertible c when value.GetType().IsPrimitive:
                    type = Type.Number; NumberValue = c.ToSingle(CultureInfo.InvariantCulture); break;
                default: throw new ArgumentException("Cannot make a Yarn value from " + value.GetType());
            }
        }

        public float AsNumber
        {
            get
            {
                switch (type)
                {
                    case Type.Number: return NumberValue;
                    case Type.String:
                        return float.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var f) ? f : 0f;
                    case Type.Bool: return BoolValue ? 1f : 0f;
                    default: return 0f;
                }
            }
        }

        public bool AsBool
        {
            get
            {
                switch (type)
                {
                    case Type.Number: return !float.IsNaN(NumberValue) && NumberValue != 0f;
                    case Type.String: return !string.IsNullOrEmpty(StringValue);
                    case Type.Bool: return BoolValue;
                    default: return false;
                }
            }
        }

        public string AsString
        {
            get
            {
                switch (type)
                {
                    case Type.Number:
                        return float.IsNaN(NumberValue) ? "NaN" : NumberValue.ToString(CultureInfo.InvariantCulture);
                    case Type.String: return StringValue;
                    case Type.Bool: return BoolValue.ToString();
                    case Type.Variable: return VariableName;
                    default: return "null";
                }
            }
        }

        public object backingValue
        {
            get
            {
                switch (type)
                {
                    case Type.Number: return NumberValue;
                    case Type.String: return StringValue;
                    case Type.Bool: return BoolValue;
                    default: return null;
                }
            }
        }

        public int CompareTo(Value other)
        {
            if (other == null) return 1;
            if (type == Type.String && other.type == Type.String)
                return string.Compare(StringValue, other.StringValue, StringComparison.Ordinal);
            return AsNumber.CompareTo(other.AsNumber);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Value other)) return false;
            switch (type)
            {
                case Type.Number: return AsNumber == other.AsNumber;
                case Type.String: return AsString == other.AsString;
                case Type.Bool: return AsBool == other.AsBool;
                case Type.Variable: return other.type == Type.Variable && VariableName == other.VariableName;
                default: return other.type == Type.Null || other.AsNumber == 0 || !other.AsBool;
            }
        }

        public override int GetHashCode() => backingValue?.GetHashCode() ?? 0;

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "[Value: type={0}, AsNumber={1}, AsBool={2}, AsString={3}]", type, AsNumber, AsBool, AsString);

        public static Value operator +(Value a, Value b)
        {
            if (a.type == Type.String || b.type == Type.String) return new Value(a.AsString + b.AsString);
            return new Value(a.AsNumber + b.AsNumber);
        }
        public static Value operator -(Value a, Value b) => new Value(a.AsNumber - b.AsNumber);
        public static Value operator *(Value a, Value b) => new Value(a.AsNumber * b.AsNumber);
        public static Value operator /(Value a, Value b) => new Value(a.AsNumber / b.AsNumber);
        public static Value operator %(Value a, Value b) => new Value(a.AsNumber % b.AsNumber);
        public static Value operator -(Value a) => new Value(-a.AsNumber);
        public static bool operator >(Value a, Value b) => a.CompareTo(b) > 0;
        public static bool operator <(Value a, Value b) => a.CompareTo(b) < 0;
        public static bool operator >=(Value a, Value b) => a.CompareTo(b) >= 0;
        public static bool operator <=(Value a, Value b) => a.CompareTo(b) <= 0;
    }

    /// <summary>A line of dialogue, its inline expressions already substituted.</summary>
    public struct Line
    {
        public string ID;
        /// <summary>
        /// In this stub a Line carries its text directly; in Yarn Spinner 1.x a Line holds only an
        /// ID and its substitutions, and the text is looked up by that ID in a string table.
        /// </summary>
        public string Text;
        public string[] Substitutions;
        public Line(string id, string text) { ID = id; Text = text; Substitutions = new string[0]; }
    }

    public struct OptionSet
    {
        public struct Option
        {
            public int ID;
            public Line Line;
            public string DestinationNode;
            public Option(Line line, int id, string destinationNode) { Line = line; ID = id; DestinationNode = destinationNode; }
        }

        public Option[] Options;
        public OptionSet(Option[] options) { Options = options; }
    }

    public struct Command
    {
        public string Text;
        public Command(string text) { Text = text; }
    }
}
