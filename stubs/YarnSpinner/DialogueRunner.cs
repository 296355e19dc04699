// Stand-in for Yarn Spinner 1.x's DialogueRunner: runs the nodes of the YarnPrograms added to it, hands lines,
// options and unknown commands to its dialogueUI, calls the registered commands and functions, keeps variables in
// its variableStorage, and raises onNodeStart/onNodeComplete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;

namespace Yarn.Unity
{
    public class DialogueRunner : MonoBehaviour
    {
        [Serializable] public class StringUnityEvent : UnityEvent<string> { }

        public delegate void CommandHandler(string[] parameters);

        public VariableStorageBehaviour variableStorage;
        public DialogueUIBehaviour dialogueUI;
        public string startNode = "Start";
        public bool startAutomatically = true;

        public StringUnityEvent onNodeStart = new StringUnityEvent();
        public StringUnityEvent onNodeComplete = new StringUnityEvent();

        private bool _running;
        private string _node;

        private class Frame { public List<Stmt> List; public int Pc; }

        private readonly Dictionary<string, YarnNode> _nodes = new Dictionary<string, YarnNode>();
        private readonly Dictionary<string, CommandHandler> _commands = new Dictionary<string, CommandHandler>();
        private readonly Dictionary<string, KeyValuePair<int, ReturningFunction>> _functions = new Dictionary<string, KeyValuePair<int, ReturningFunction>>();
        private readonly Dictionary<string, int> _visits = new Dictionary<string, int>();
        private readonly Dictionary<string, Value> _fallbackVariables = new Dictionary<string, Value>();
        private readonly Stack<Frame> _stack = new Stack<Frame>();
        private readonly List<LinkStmt> _pendingLinks = new List<LinkStmt>();
        private bool _waiting, _executing;
        private int _token;

        #region Setup
        private void Start()
        {
            // Yarn Spinner also loads the programs in its yarnScripts list before starting; here
            // programs come only from Add, and if the start node has not been added by then, the
            // automatic start is skipped without an error.
            if (startAutomatically && !_running && NodeExists(startNode)) StartDialogue(startNode);
        }

        public void Add(YarnProgram scriptToLoad)
        {
            if (scriptToLoad == null) return;
            foreach (var kv in scriptToLoad.Nodes) _nodes[kv.Key] = kv.Value;
        }

        public bool NodeExists(string nodeName) => nodeName != null && _nodes.ContainsKey(nodeName);

        public IEnumerable<string> GetTagsForNode(string nodeName) =>
            _nodes.TryGetValue(nodeName, out var n) ? n.Tags : Enumerable.Empty<string>();

        /// <summary>
        /// Only the plain handler form exists here. Yarn Spinner also has blocking handlers that
        /// can hold the dialogue, but a handler here cannot, and the dialogue goes on as soon as it
        /// returns.
        /// </summary>
        public void AddCommandHandler(string commandName, CommandHandler handler) => _commands[commandName] = handler;

        public void AddFunction(string name, int parameterCount, ReturningFunction implementation) =>
            _functions[name] = new KeyValuePair<int, ReturningFunction>(parameterCount, implementation);
        #endregion

        #region Running
        public void StartDialogue(string nodeName)
        {
            if (_running)
            {
                Debug.LogError($"DialogueRunner: {nodeName} asked to start while {_node} still runs; ignored");
                return;
            }
            _running = true;
            _stack.Clear();
            dialogueUI?.DialogueStarted();
            if (!EnterNode(nodeName)) return;
            Continue();
        }

        private bool EnterNode(string nodeName)
        {
            if (!NodeExists(nodeName))
            {
                Debug.LogError($"DialogueRunner: none of the added yarn programs has a node {nodeName}");
                Finish();
                return false;
            }
            _node = nodeName;
            _stack.Clear();
            _pendingLinks.Clear();
            _stack.Push(new Frame { List = _nodes[nodeName].Body });
            onNodeStart?.Invoke(nodeName);
            return true;
        }

        private void CompleteNode()
        {
            string node = _node;
            _visits[node] = _visits.TryGetValue(node, out int n) ? n + 1 : 1;
            onNodeComplete?.Invoke(node);
        }

        private void Jump(string nodeName)
        {
            CompleteNode();
            if (_running) EnterNode(nodeName);
        }

        private void Finish()
        {
            _running = false;
            _token++;
            _stack.Clear();
            _pendingLinks.Clear();
            dialogueUI?.DialogueComplete();
        }

        /// <summary>Makes the callback that resumes the dialogue once the UI/handler is done (only the first call counts).</summary>
        private Action Pause()
        {
            _waiting = true;
            int token = ++_token;
            return () =>
            {
                if (token != _token || !_running) return;
                _token++;
                Continue();
            };
        }

        private void Continue()
        {
            _waiting = false;
            if (_executing) return; // the running loop picks it up
            _executing = true;
            try
            {
                int steps = 0;
                while (_running && !_waiting)
                {
                    Step();
                    if (++steps > 100000) { Debug.LogError("Dialogue ran 100000 statements without waiting; stopping it."); Finish(); }
                }
            }
            finally { _executing = false; }
        }

        private void Step()
        {
            if (_stack.Count == 0) { EndOfNode(); return; }
            var frame = _stack.Peek();
            if (frame.Pc >= frame.List.Count) { _stack.Pop(); return; }
            var stmt = frame.List[frame.Pc++];
            switch (stmt)
            {
                case LineStmt line:
                    var resume = Pause();
                    RunLine(Substitute(line.Text), resume);
                    break;
                case OptionsStmt opts:
                    var shown = opts.Options.Where(o => o.Condition == null || Evaluate(o.Condition).AsBool).ToList();
                    if (shown.Count == 0) break;
                    ShowOptions(shown.Select(o => Substitute(o.Text)).ToList(), shown.Select(o => (string)null).ToList(),
                        id => _stack.Push(new Frame { List = shown[id].Body }));
                    break;
                case IfStmt cond:
                    foreach (var branch in cond.Branches)
                        if (branch.Key == null || Evaluate(branch.Key).AsBool) { _stack.Push(new Frame { List = branch.Value }); break; }
                    break;
                case LinkStmt link:
                    if (link.Text == null) Jump(link.Node);
                    else _pendingLinks.Add(link);
                    break;
                case CommandStmt cmd:
                    RunCommand(cmd.Text);
                    break;
            }
        }

        private void EndOfNode()
        {
            if (_pendingLinks.Count == 0)
            {
                CompleteNode();
                if (_running) Finish();
                return;
            }
            var links = _pendingLinks.ToList();
            _pendingLinks.Clear();
            ShowOptions(links.Select(l => Substitute(l.Text)).ToList(), links.Select(l => l.Node).ToList(), id => Jump(links[id].Node));
        }

        private void RunLine(string text, Action onComplete)
        {
            // Yarn Spinner takes line IDs from the compiled string table; here the ID is the node
            // name plus the hash of the text, and the text arrives with its {expressions} already
            // substituted.
            if (dialogueUI != null) dialogueUI.RunLine(new Line(_node + "-" + text.GetHashCode().ToString("x"), text), onComplete);
            else { Debug.Log(text); onComplete(); }
        }

        private void ShowOptions(List<string> texts, List<string> destinations, Action<int> chosen)
        {
            var resume = Pause();
            var options = texts.Select((t, i) => new OptionSet.Option(new Line(_node + "-option-" + i, t), i, destinations[i])).ToArray();
            Action<int> select = id =>
            {
                if (!_running || id < 0 || id >= options.Length) return;
                chosen(id);
                resume();
            };
            if (dialogueUI != null) dialogueUI.RunOptions(new OptionSet(options), select);
            else select(0);
        }

        private void RunCommand(string text)
        {
            var words = SplitWords(text);
            if (words.Count == 0) return;
            string name = words[0];
            if (name == "set") { RunSet(text.Substring(3).Trim()); return; }
            words = SplitWords(Substitute(text));
            var args = words.Skip(1).ToArray();
            if (_commands.TryGetValue(name, out var handler)) { handler(args); return; }
            switch (name)
            {
                case "jump": Jump(string.Join(" ", args)); return;
                case "stop": CompleteNode(); if (_running) Finish(); return;
                case "wait":
                    float seconds = args.Length > 0 && float.TryParse(args[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var s) ? s : 0f;
                    StartCoroutine(Wait(seconds, Pause()));
                    return;
            }
            // Yarn Spinner would first look for a [YarnCommand] method on the scene object named
            // by the command's first argument; here a command with no registered handler goes
            // straight to the dialogueUI.
            if (dialogueUI != null) dialogueUI.RunCommand(new Command(Substitute(text)), Pause());
            else Debug.LogWarning($"No handler for the dialogue command <<{text}>>");
        }

        private static IEnumerator Wait(float seconds, Action onComplete)
        {
            yield return new WaitForSeconds(seconds);
            onComplete();
        }

        private void RunSet(string text)
        {
            var m = Regex.Match(text, @"^(\$\w+)\s*(?:to|=)\s*(.+)$");
            if (!m.Success) { Debug.LogError($"Can't read <<set {text}>>"); return; }
            SetVariable(m.Groups[1].Value, Evaluate(m.Groups[2].Value));
        }
        #endregion

        #region Values
        private Value GetVariable(string name) =>
            variableStorage != null ? variableStorage.GetValue(name) ?? Value.NULL
            : _fallbackVariables.TryGetValue(name, out var v) ? v : Value.NULL;

        private void SetVariable(string name, Value value)
        {
            if (variableStorage != null) variableStorage.SetValue(name, value);
            else _fallbackVariables[name] = value;
        }

        private Value CallFunction(string name, Value[] args)
        {
            if (_functions.TryGetValue(name, out var f))
            {
                if (f.Key >= 0 && f.Key != args.Length)
                    Debug.LogError($"DialogueRunner: {name} was registered for {f.Key} arguments and is called with {args.Length}");
                return new Value(f.Value(args));
            }
            switch (name) // built in, when the game registers none of its own
            {
                case "visited": return new Value(args.Length > 0 && _visits.ContainsKey(args[0].AsString));
                case "visit_count": return new Value(args.Length > 0 && _visits.TryGetValue(args[0].AsString, out int n) ? n : 0);
            }
            Debug.LogError($"DialogueRunner: no function {name} is registered");
            return Value.NULL;
        }

        private Value Evaluate(string expression) => YarnExpression.Evaluate(expression, GetVariable, CallFunction);

        /// <summary>Replaces each {expression} in the text by its value.</summary>
        private string Substitute(string text)
        {
            if (text == null || text.IndexOf('{') < 0) return text;
            return Regex.Replace(text, @"\{([^{}]*)\}", m => Evaluate(m.Groups[1].Value).AsString);
        }

        private static List<string> SplitWords(string text)
        {
            var words = new List<string>();
            foreach (Match m in Regex.Matches(text, "\"([^\"]*)\"|(\\S+)"))
                words.Add(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
            return words;
        }
        #endregion
    }
}
