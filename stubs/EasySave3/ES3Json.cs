// Stand-in for Easy Save 3's JSON text format (ES3Internal): a small JSON tree (JObj, List<object>, JNum, string,
// bool, null) with a parser and an indented printer, used for the save files.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ES3Internal
{
    /// <summary>A JSON object: properties kept in file order.</summary>
    internal class JObj : List<KeyValuePair<string, object>>
    {
        public bool TryGet(string name, out object value)
        {
            foreach (var kv in this) if (kv.Key == name) { value = kv.Value; return true; }
            value = null;
            return false;
        }

        public void Set(string name, object value)
        {
            int i = FindIndex(kv => kv.Key == name);
            if (i >= 0) this[i] = new KeyValuePair<string, object>(name, value);
            else Add(new KeyValuePair<string, object>(name, value));
        }

        public bool Remove(string name) => RemoveAll(kv => kv.Key == name) > 0;
    }

    /// <summary>A JSON number, kept as its text so nothing is lost before it is read as the target type.</summary>
    internal class JNum
    {
        public readonly string Raw;
        public JNum(string raw) { Raw = raw; }
        public override string ToString() => Raw;
    }

    internal static class ES3Json
    {
        public static string Print(object node)
        {
            var sb = new StringBuilder();
            Print(node, sb, 0);
            return sb.ToString();
        }

        private static void Print(object node, StringBuilder sb, int depth)
        {
            switch (node)
            {
                case null: sb.Append("null"); break;
                case bool b: sb.Append(b ? "true" : "false"); break;
                case JNum n: sb.Append(n.Raw); break;
                case string s: Quote(s, sb); break;
                case JObj o:
                    if (o.Count == 0) { sb.Append("{}"); break; }
                    sb.Append("{\n");
                    for (int i = 0; i < o.Count; i++)
                    {
                        sb.Append('\t', depth + 1);
                        Quote(o[i].Key, sb);
                        sb.Append(" : ");
                        Print(o[i].Value, sb, depth + 1);
                        sb.Append(i < o.Count - 1 ? ",\n" : "\n");
                    }
                    sb.Append('\t', depth).Append('}');
                    break;
                case List<object> a:
                    sb.Append('[');
                    for (int i = 0; i < a.Count; i++)
                    {
                        if (i > 0) sb.Append(',');
                        Print(a[i], sb, depth + 1);
                    }
                    sb.Append(']');
                    break;
                default: throw new ArgumentException("Not a JSON node: " + node.GetType());
            }
        }

        private static void Quote(string s, StringBuilder sb)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }

        public static object Parse(string text)
        {
            int i = 0;
            var node = Value(text, ref i);
            Ws(text, ref i);
            if (i < text.Length) throw new FormatException("Unexpected text after the JSON value at " + i);
            return node;
        }

        private static void Ws(string s, ref int i) { while (i < s.Length && char.IsWhiteSpace(s[i])) i++; }

        private static object Value(string s, ref int i)
        {
            Ws(s, ref i);
            if (i >= s.Length) throw new FormatException("Unexpected end of JSON");
            char c = s[i];
            if (c == '{')
            {
                var o = new JObj();
                i++; Ws(s, ref i);
                if (s[i] == '}') { i++; return o; }
                while (true)
                {
                    Ws(s, ref i);
                    string key = Str(s, ref i);
                    Ws(s, ref i);
                    Expect(s, ref i, ':');
                    o.Add(new KeyValuePair<string, object>(key, Value(s, ref i)));
                    Ws(s, ref i);
                    if (s[i] == ',') { i++; continue; }
                    Expect(s, ref i, '}');
                    return o;
                }
            }
            if (c == '[')
            {
                var a = new List<object>();
                i++; Ws(s, ref i);
                if (s[i] == ']') { i++; return a; }
                while (true)
                {
                    a.Add(Value(s, ref i));
                    Ws(s, ref i);
                    if (s[i] == ',') { i++; continue; }
                    Expect(s, ref i, ']');
                    return a;
                }
            }
            if (c == '"') return Str(s, ref i);
            if (Word(s, ref i, "true")) return true;
            if (Word(s, ref i, "false")) return false;
            if (Word(s, ref i, "null")) return null;
            int start = i;
            while (i < s.Length && "+-0123456789.eE".IndexOf(s[i]) >= 0) i++;
            if (i == start) throw new FormatException($"Unexpected '{c}' in JSON at {i}");
            string raw = s.Substring(start, i - start);
            double.Parse(raw, NumberStyles.Float, CultureInfo.InvariantCulture); // validates
            return new JNum(raw);
        }

        private static bool Word(string s, ref int i, string w)
        {
            if (string.CompareOrdinal(s, i, w, 0, w.Length) != 0) return false;
            i += w.Length;
            return true;
        }

        private static void Expect(string s, ref int i, char c)
        {
            if (i >= s.Length || s[i] != c) throw new FormatException($"Expected '{c}' in JSON at {i}");
            i++;
        }

        private static string Str(string s, ref int i)
        {
            Expect(s, ref i, '"');
            var sb = new StringBuilder();
            while (true)
            {
                if (i >= s.Length) throw new FormatException("Unterminated JSON string");
                char c = s[i++];
                if (c == '"') return sb.ToString();
                if (c != '\\') { sb.Append(c); continue; }
                char e = s[i++];
                switch (e)
                {
                    case 'n': sb.Append('\n'); break;
                    case 'r': sb.Append('\r'); break;
                    case 't': sb.Append('\t'); break;
                    case 'b': sb.Append('\b'); break;
                    case 'f': sb.Append('\f'); break;
                    case 'u': sb.Append((char)Convert.ToInt32(s.Substring(i, 4), 16)); i += 4; break;
                    default: sb.Append(e); break;
                }
            }
        }
    }
}
