/*
 * Holds one speaker slot of a dialogue box: the current speaker data, the emotion bundle picked
 * from it, the portrait and the speaking marker. SetSpeakerInfo sets the speaker and turns the
 * portrait to face the right way. SetSpeakerBundle then picks that emotion's portrait, text color
 * and sound. Disable clears both the data and the bundle, so HasSpeaker and ContainsSpeaker turn
 * false.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpeakerUILayout : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private RectTransform _speakerSpriteTransform = default;
    [SerializeField] private Image _portrait = default;
    [SerializeField] private GameObject _speakMark = default;

    public SpeakerData CurrentData { get; private set; }
    public SpeakerBundle CurrentBundle { get; private set; }
    public Color SpeakerColor { get; private set; } = new Color();
    public bool HasSpeaker => CurrentData != null && !CurrentData.Equals(null);

    public bool ContainsSpeaker(string speakerName)
    {
        return HasSpeaker && CurrentData.name == speakerName;
    }

    public void SetSpeakerInfo(SpeakerData speakerData, string emotion, bool isMain = false)
    {
        CurrentData = speakerData;

        // speakerData must not be null, because its facing flags are read before any check;
        // portraits marked as looking neither center nor left are turned 180 degrees about Y to
        // mirror them.
        if (CurrentData.portraitLooksCenter || CurrentData.portraitLooksLeft)
        {
            _speakerSpriteTransform.localEulerAngles = Vector3.zero;
        }
        else
        {
            _speakerSpriteTransform.localEulerAngles = Vector3.up * 180;
        }

        SetSpeakerBundle(emotion);
    }

    public void SetSpeakerBundle(string emotion)
    {
        CurrentBundle = CurrentData?.GetBundle(emotion);

        _portrait.sprite = CurrentBundle?.portrait;

        // With no speaker, or no bundle for the emotion, the portrait sprite is cleared and the
        // text color falls back to white.
        SpeakerColor = CurrentBundle != null ? CurrentBundle.bundleTextColor : Color.white;
    }

    public void PlaySpeakerSound()
    {
        CurrentBundle?.PlaySpeakerSound(transform.position);
    }

    public void ShowPointer()
    {
        _speakMark.SetActive(true);
    }

    public void HidePointer()
    {
        _speakMark.SetActive(false);
    }

    public void Show()
    {
        _portrait.enabled = true;
    }

    public void Hide()
    {
        _portrait.enabled = false;
    }

    public void Disable()
    {
        CurrentData = null;
        CurrentBundle = null;
        Hide();
        HidePointer();
    }
}
