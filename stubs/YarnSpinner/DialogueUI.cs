// Stand-in for Yarn Spinner 1.x's DialogueUIBehaviour and DialogueUI, as the game's dialogue handlers use them: a
// line is typed out through onLineUpdate and stays until MarkLineComplete (the continue button); options are put on
// the optionButtons and the clicked one goes back to the runner.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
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
        public UnityEvent onOptionsEnd = new UnityEvent();

        // Set by the continue button: a line still typing is shown whole, a whole line ends.
        private bool _continuePressed;
        // The clicked option's ID; -1 while the options wait for a click.
        private int _chosen = -1;
        // Counts the dialogues started and ended, so a line or options left from an ended dialogue stop waiting.
        private int _dialogue;

        public override void DialogueStarted()
        {
            _dialogue++;
            if (dialogueContainer != null) dialogueContainer.SetActive(true);
            onDialogueStart?.Invoke();
        }

        public override void DialogueComplete()
        {
            _dialogue++;
            onDialogueEnd?.Invoke();
            if (dialogueContainer != null) dialogueContainer.SetActive(false);
        }

        public override void RunLine(Line line, Action onLineComplete) => StartCoroutine(ShowLine(line.Text ?? "", onLineComplete, _dialogue));

        private IEnumerator ShowLine(string text, Action done, int dialogue)
        {
            _continuePressed = false;
            onLineStart?.Invoke();
            for (int typed = textSpeed > 0f ? 1 : text.Length; typed < text.Length && !_continuePressed; typed++)
            {
                onLineUpdate?.Invoke(text.Substring(0, typed));
                yield return new WaitForSeconds(textSpeed);
                if (dialogue != _dialogue) yield break;
            }
            onLineUpdate?.Invoke(text);
            _continuePressed = false;
            onLineFinishDisplaying?.Invoke();
            while (!_continuePressed)
            {
                yield return null;
                if (dialogue != _dialogue) yield break;
            }
            onLineEnd?.Invoke();
            done();
        }

        public override void RunOptions(OptionSet optionSet, Action<int> onOptionSelected) =>
            StartCoroutine(ShowOptions(optionSet.Options, onOptionSelected, _dialogue));

        private IEnumerator ShowOptions(OptionSet.Option[] options, Action<int> done, int dialogue)
        {
            // one button an option (the game's panels have as many as its dialogues offer); the rest are hidden
            for (int i = 0; i < optionButtons.Count; i++)
            {
                var button = optionButtons[i];
                button.gameObject.SetActive(i < options.Length);
                button.onClick.RemoveAllListeners();
                if (i >= options.Length) continue;
                int id = options[i].ID;
                button.onClick.AddListener(() => _chosen = id);
                SetButtonText(button, options[i].Line.Text);
            }
            _chosen = -1;
            while (_chosen < 0)
            {
                yield return null;
                if (dialogue != _dialogue) yield break;
            }
            foreach (var button in optionButtons) button.gameObject.SetActive(false);
            onOptionsEnd?.Invoke();
            done(_chosen);
        }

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

        public void MarkLineComplete() => _continuePressed = true;
    }
}
