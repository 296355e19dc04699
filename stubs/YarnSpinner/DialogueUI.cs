// Stand-in for Yarn Spinner 1.x's DialogueUIBehaviour and DialogueUI: shows lines through its UnityEvents
// (onLineStart, onLineUpdate as the text types out, onLineFinishDisplaying, onLineEnd), waits for MarkLineComplete,
// puts options on its optionButtons and waits for SelectOption, and passes unknown commands to onCommand.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Yarn.Unity
{
    public abstract class DialogueUIBehaviour : MonoBehaviour
    {
        public virtual void DialogueStarted() { }
        public abstract void RunLine(Line line, Action onLineComplete);
        public abstract void RunOptions(OptionSet optionSet, Action<int> onOptionSelected);
        public virtual void RunCommand(Command command, Action onCommandComplete) => onCommandComplete();
        public virtual void DialogueComplete() { }
    }

    public class DialogueUI : DialogueUIBehaviour
    {
        public GameObject dialogueContainer;
        /// <summary>Seconds per character while a line types out; 0 shows it at once.</summary>
        public float textSpeed = 0.025f;
        public List<Button> optionButtons = new List<Button>();

        public UnityEvent onDialogueStart = new UnityEvent();
        public UnityEvent onDialogueEnd = new UnityEvent();
        public UnityEvent onLineStart = new UnityEvent();
        public UnityEvent onLineFinishDisplaying = new UnityEvent();
        public DialogueRunner.StringUnityEvent onLineUpdate = new DialogueRunner.StringUnityEvent();
        public UnityEvent onLineEnd = new UnityEvent();
        public UnityEvent onOptionsStart = new UnityEvent();
        public UnityEvent onOptionsEnd = new UnityEvent();
        public DialogueRunner.StringUnityEvent onCommand = new DialogueRunner.StringUnityEvent();

        private bool _userRequestedNextLine;
        private bool _waitingForOptionSelection;
        private int _selectedOption = -1;
        private int _generation;

        /// <summary>The text of the line being shown (all of it), or null between lines.</summary>
        public string CurrentLineText { get; private set; }

        public override void DialogueStarted()
        {
            _generation++;
            if (dialogueContainer != null) dialogueContainer.SetActive(true);
            onDialogueStart?.Invoke();
        }

        public override void DialogueComplete()
        {
            _generation++;
            CurrentLineText = null;
            _waitingForOptionSelection = false;
            onDialogueEnd?.Invoke();
            if (dialogueContainer != null) dialogueContainer.SetActive(false);
        }

        public override void RunLine(Line line, Action onLineComplete) => StartCoroutine(DoRunLine(line, onLineComplete, _generation));

        private IEnumerator DoRunLine(Line line, Action onComplete, int generation)
        {
            _userRequestedNextLine = false;
            CurrentLineText = line.Text ?? "";
            onLineStart?.Invoke();
            if (textSpeed > 0f)
            {
                var sb = new StringBuilder();
                foreach (char c in CurrentLineText)
                {
                    sb.Append(c);
                    onLineUpdate?.Invoke(sb.ToString());
                    if (_userRequestedNextLine) { onLineUpdate?.Invoke(CurrentLineText); break; }
                    yield return new WaitForSeconds(textSpeed);
                    if (generation != _generation) yield break;
                }
            }
            else onLineUpdate?.Invoke(CurrentLineText);

            _userRequestedNextLine = false;
            onLineFinishDisplaying?.Invoke();
            while (!_userRequestedNextLine)
            {
                if (generation != _generation) yield break;
                yield return null;
            }
            if (generation != _generation) yield break;
            CurrentLineText = null;
            onLineEnd?.Invoke();
            onComplete();
        }

        public override void RunOptions(OptionSet optionSet, Action<int> onOptionSelected) =>
            StartCoroutine(DoRunOptions(optionSet, onOptionSelected, _generation));

        private IEnumerator DoRunOptions(OptionSet optionSet, Action<int> onSelected, int generation)
        {
            if (optionSet.Options.Length > optionButtons.Count)
                Debug.LogWarning("There are more options to present than there are buttons to present them in.");
            for (int i = 0; i < optionButtons.Count; i++)
            {
                var button = optionButtons[i];
                if (button == null) continue;
                bool used = i < optionSet.Options.Length;
                button.gameObject.SetActive(used);
                button.onClick.RemoveAllListeners();
                if (!used) continue;
                int id = optionSet.Options[i].ID;
                button.onClick.AddListener(() => SelectOption(id));
                SetButtonText(button, optionSet.Options[i].Line.Text);
            }
            _selectedOption = -1;
            _waitingForOptionSelection = true;
            CurrentOptions = optionSet;
            onOptionsStart?.Invoke();
            while (_waitingForOptionSelection)
            {
                if (generation != _generation) yield break;
                yield return null;
            }
            foreach (var button in optionButtons) if (button != null) button.gameObject.SetActive(false);
            CurrentOptions = default;
            onOptionsEnd?.Invoke();
            onSelected(_selectedOption);
        }

        /// <summary>The options being offered (Options null when none).</summary>
        public OptionSet CurrentOptions { get; private set; }

        /// <summary>Sets the text of the button's label (a Text or TMP text component among its children).</summary>
        private static void SetButtonText(Button button, string text)
        {
            foreach (var component in button.GetComponentsInChildren<Component>(true))
            {
                if (component == null || component is Button) continue;
                var prop = component.GetType().GetProperty("text", BindingFlags.Public | BindingFlags.Instance);
                if (prop != null && prop.PropertyType == typeof(string) && prop.CanWrite) { prop.SetValue(component, text); return; }
            }
        }

        public override void RunCommand(Command command, Action onCommandComplete)
        {
            onCommand?.Invoke(command.Text);
            onCommandComplete();
        }

        public void MarkLineComplete() => _userRequestedNextLine = true;

        public void SelectOption(int optionID)
        {
            if (!_waitingForOptionSelection)
            {
                Debug.LogWarning("An option was selected, but the dialogue UI was not expecting it.");
                return;
            }
            _selectedOption = optionID;
            _waitingForOptionSelection = false;
        }
    }
}
