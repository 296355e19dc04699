/*
 * Thin wrapper over a dialogue box: it shows or hides its root, sets and toggles its text, toggles
 * the continue marker and exposes the left and right speaker slots to callers.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogueHolderUILayout : MonoBehaviour
{
    [SerializeField] private GameObject _holder = null;
    [SerializeField] private TMP_Text _text = null;
    [SerializeField] private Image _continueImage = null;

    [SerializeField] private SpeakerUILayout _leftSpeaker = null;
    [SerializeField] private SpeakerUILayout _rightSpeaker = null;

    public SpeakerUILayout LeftSpeaker => _leftSpeaker;
    public SpeakerUILayout RightSpeaker => _rightSpeaker;

    public void Show()
    {
        // Every method null-checks its reference, so an unassigned field makes that call do
        // nothing instead of throwing.
        if (_holder != null) _holder.SetActive(true);
    }

    public void Hide()
    {
        if (_holder != null) _holder.SetActive(false);
    }

    public void SetText(string text)
    {
        if (_text != null) _text.text = text;
    }

    public void TextActivation(bool active)
    {
        if (_text != null) _text.gameObject.SetActive(active);
    }

    public void ContinueButtonActivation(bool active)
    {
        if (_continueImage != null) _continueImage.enabled = active;
    }
}
