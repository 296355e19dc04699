// Stand-in for Yarn Spinner 1.x's VariableStorageBehaviour and InMemoryVariableStorage: where the DialogueRunner
// reads and writes $variables (names include the '$').
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Yarn.Unity
{
    public abstract class VariableStorageBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Here the base class reads every variable as Value.NULL and ignores writes. In Yarn
        /// Spinner 1.x, GetValue, SetValue(string, Value) and ResetToDefaults are abstract, so each
        /// storage has to supply them.
        /// </summary>
        public virtual Value GetValue(string variableName) => Value.NULL;
        public virtual void SetValue(string variableName, Value value) { }
        public virtual void SetValue(string variableName, bool boolValue) => SetValue(variableName, new Value(boolValue));
        public virtual void ResetToDefaults() { }
    }

    public class InMemoryVariableStorage : VariableStorageBehaviour, IEnumerable<KeyValuePair<string, Value>>
    {
        [Serializable]
        public class DefaultVariable
        {
            public string name;
            public string value;
            public Value.Type type;
        }

        public DefaultVariable[] defaultVariables = new DefaultVariable[0];

        private readonly Dictionary<string, Value> _variables = new Dictionary<string, Value>();

        private void Awake() => ResetToDefaults();

        public override void ResetToDefaults()
        {
            _variables.Clear();
            if (defaultVariables == null) return;
            foreach (var d in defaultVariables)
            {
                object v;
                switch (d.type)
                {
                    case Value.Type.Number:
                        v = float.TryParse(d.value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f) ? f : 0f; break;
                    case Value.Type.Bool: v = bool.TryParse(d.value, out var b) && b; break;
                    case Value.Type.String: v = d.value; break;
                    default: v = null; break;
                }
                string name = d.name.StartsWith("$") ? d.name : "$" + d.name;
                _variables[name] = new Value(v);
            }
        }

        public override void SetValue(string variableName, Value value) => _variables[variableName] = new Value(value);

        public override Value GetValue(string variableName) =>
            _variables.TryGetValue(variableName, out var v) ? v : Value.NULL;

        public IEnumerator<KeyValuePair<string, Value>> GetEnumerator() => _variables.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
