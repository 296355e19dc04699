// Stand-in for Yarn Spinner 1.x's expression evaluation: a small recursive-descent evaluator for the conditions,
// <<set>> values and {inline} substitutions of .yarn text ($variables, literals, operators, function calls).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Yarn.Unity
{
    internal class YarnExpression
    {
        private readonly List<string> _t = new List<string>();
        private int _p;
        private readonly Func<string, Value> _variable;
        private readonly Func<string, Value[], Value> _function;

        private YarnExpression(string text, Func<string, Value> variable, Func<string, Value[], Value> function)
        {
            _variable = variable; _function = function;
            Tokenize(text);
        }

        /// <summary>
        /// Yarn Spinner parses expressions when the .yarn file is compiled, so a bad one fails at
        /// import; here each expression is tokenised and parsed every time it is reached, and it
        /// throws FormatException at that point.
        /// </summary>
        public static Value Evaluate(string text, Func<string, Value> variable, Func<string, Value[], Value> function)
        {
            var e = new YarnExpression(text, variable, function);
            var v = e.Or();
            if (e._p < e._t.Count) throw new FormatException($"Unexpected '{e._t[e._p]}' in expression '{text}'");
            return v;
        }

        private void Tokenize(string s)
        {
            int i = 0;
            while (i < s.Length)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                int start = i;
                if (c == '"' || c == '\'')
                {
                    var sb = new StringBuilder("\"");
                    for (i++; i < s.Length && s[i] != c; i++)
                    {
                        if (s[i] == '\\' && i + 1 < s.Length) i++;
                        sb.Append(s[i]);
                    }
                    i++;
                    _t.Add(sb.ToString());
                }
                else if (char.IsDigit(c) || (c == '.' && i + 1 < s.Length && char.IsDigit(s[i + 1])))
                {
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                    _t.Add(s.Substring(start, i - start));
                }
                else if (char.IsLetter(c) || c == '_' || c == '$')
                {
                    for (i++; i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '.'); i++) { }
                    _t.Add(s.Substring(start, i - start));
                }
                else
                {
                    string two = i + 1 < s.Length ? s.Substring(i, 2) : null;
                    if (two == "==" || two == "!=" || two == "<=" || two == ">=" || two == "&&" || two == "||") { _t.Add(two); i += 2; }
                    else { _t.Add(c.ToString()); i++; }
                }
            }
        }

        private string Peek => _p < _t.Count ? _t[_p] : null;
        private bool Accept(params string[] ops)
        {
            if (Peek != null && Array.IndexOf(ops, Peek) >= 0) { _p++; return true; }
            return false;
        }

        private Value Or()
        {
            var v = And();
            while (true)
            {
                string op = Peek;
                if (Accept("||", "or")) { var r = And(); v = new Value(v.AsBool || r.AsBool); }
                else if (Accept("^", "xor")) { var r = And(); v = new Value(v.AsBool ^ r.AsBool); }
                else return v;
            }
        }

        private Value And()
        {
            var v = Equality();
            while (Accept("&&", "and")) { var r = Equality(); v = new Value(v.AsBool && r.AsBool); }
            return v;
        }

        private Value Equality()
        {
            var v = Comparison();
            while (true)
            {
                if (Accept("==", "is", "eq", "=")) v = new Value(v.Equals(Comparison()));
                else if (Accept("!=", "neq")) v = new Value(!v.Equals(Comparison()));
                else return v;
            }
        }

        private Value Comparison()
        {
            var v = Additive();
            while (true)
            {
                if (Accept("<", "lt")) v = new Value(v < Additive());
                else if (Accept(">", "gt")) v = new Value(v > Additive());
                else if (Accept("<=", "lte")) v = new Value(v <= Additive());
                else if (Accept(">=", "gte")) v = new Value(v >= Additive());
                else return v;
            }
        }

        private Value Additive()
        {
            var v = Multiplicative();
            while (true)
            {
                if (Accept("+")) v = v + Multiplicative();
                else if (Accept("-")) v = v - Multiplicative();
                else return v;
            }
        }

        private Value Multiplicative()
        {
            var v = Unary();
            while (true)
            {
                if (Accept("*")) v = v * Unary();
                else if (Accept("/")) v = v / Unary();
                else if (Accept("%")) v = v % Unary();
                else return v;
            }
        }

        private Value Unary()
        {
            if (Accept("-")) return -Unary();
            if (Accept("!", "not")) return new Value(!Unary().AsBool);
            return Primary();
        }

        private Value Primary()
        {
            string tok = Peek ?? throw new FormatException("Unexpected end of expression");
            _p++;
            if (tok == "(") { var v = Or(); Accept(")"); return v; }
            if (tok[0] == '"') return new Value(tok.Substring(1));
            if (char.IsDigit(tok[0]) || tok[0] == '.') return new Value(float.Parse(tok, CultureInfo.InvariantCulture));
            if (tok[0] == '$') return _variable(tok) ?? Value.NULL;
            switch (tok)
            {
                case "true": return new Value(true);
                case "false": return new Value(false);
                case "null": return Value.NULL;
            }
            var args = new List<Value>();
            if (Accept("("))
            {
                if (!Accept(")"))
                {
                    do args.Add(Or()); while (Accept(","));
                    Accept(")");
                }
            }
            return _function(tok, args.ToArray()) ?? Value.NULL;
        }
    }
}
