/*
 * Speaker asset with a display name, portrait-facing flags and per-emotion bundles of portrait,
 * FMOD dialogue sound and text colour. GetBundle picks the bundle for an emotion key, and a bundle
 * can play its sound at a world position.
 */
using FMODUnity;
using UnityEngine;

[CreateAssetMenu(fileName = "new_SpeakerData", menuName = "ScriptableObjects/Dialog/SpeakerData", order = 1)]
public class SpeakerData : ScriptableObject
{
    [HeaderAttribute("Data")]
    public string speakerName;
    public bool portraitLooksLeft;
    public bool portraitLooksCenter;

    [HeaderAttribute("Portraits and sounds")]
    [SerializeField] private SpeakerBundle _defaultBundle;
    [SerializeField] private SpeakerEmote[] _emotionBundles;

    /// <summary>
    /// An empty emotion returns the default without scanning. Otherwise the first entry whose
    /// emotion matches exactly wins, so later duplicates are never reached, and an unmatched key
    /// also returns the default.
    /// </summary>
    public SpeakerBundle GetBundle(string emotion)
    {
        if (emotion == "") { return _defaultBundle; }

        foreach (var sp in _emotionBundles) {
            if (sp.emotion == emotion) {
                return sp.bundle;
            }
        }

        return _defaultBundle;
    }
}
[System.Serializable]
public class SpeakerBundle
{
    public Sprite portrait;
    [EventRef] public string dialogueSound;
    public Color bundleTextColor = Color.white;

    public void PlaySpeakerSound(Vector3 position)
    {
        if(dialogueSound != "") {
            RuntimeManager.PlayOneShot(dialogueSound, position);
        }
    }
}
[System.Serializable]
public class SpeakerEmote
{
    public string emotion;
    public SpeakerBundle bundle;
}
