/*
 * Game-over dialogue box whose methods toggle the whole object, set and toggle the text, toggle
 * the continue marker and play sounds.
 */
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameOverDialogueHolderUILayout : MonoBehaviour
{
    [SerializeField] private RectTransform _boschHolder = null;
    [SerializeField] private TMP_Text _text = null;
    [SerializeField] private Image _continueImage = null;

    public void SetActivation(bool enabled)
    {
        gameObject.SetActive(enabled);
    }

    public void SetText(string text)
    {
        _text.text = text;
    }

    public void TextActivation(bool active)
    {
        _text.gameObject.SetActive(active);
    }

    public void ContinueButtonActivation(bool active)
    {
        _continueImage.enabled = active;
    }

    public void PlaySound(string sound)
    {
        // Plays the event at the world position of _boschHolder, so the sound is placed at that
        // holder rather than at this object.
        RuntimeManager.PlayOneShot(sound, _boschHolder.position);
    }
}
