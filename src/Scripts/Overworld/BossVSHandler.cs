// The boss "VS" screen shown before a boss combat: the party's characters against the boss's picture and name,
// held on screen for the presentation time (the overworld managers wait on PlayBossAnimation).
using System.Collections;
using FMODUnity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The VS screen is shown by PlayBossAnimation, which returns after the wait. Nothing in this class
/// sets _vsHolder inactive again, so it stays on screen until other code hides it.
/// </summary>
public class BossVSHandler : MonoBehaviour
{
    /// <summary>
    /// One entry per boss. GetBossData returns the first non-null entry whose bossType matches, so
    /// a later duplicate for the same boss is never used.
    /// </summary>
    [System.Serializable]
    public class BossVSData
    {
        public BossType bossType;
        public Sprite bossSprite;
        /// <summary>
        /// Put into the name label as is, even when empty; only a boss with no entry at all falls
        /// back to its enum name.
        /// </summary>
        public string bossName = "";
        /// <summary>
        /// Left empty, the boss plays _defaultVSEvent instead.
        /// </summary>
        [EventRef]
        public string vsSoundEvent = "";
    }

    [Header("References")]
    [SerializeField] private GameObject _vsHolder;
    /// <summary>
    /// SetInformation fills these in array order, one per shown character; the remaining layouts
    /// are hidden.
    /// </summary>
    [SerializeField] private CharacterVSLayout[] _characterLayouts;
    [SerializeField] private Image _bossImage;
    [SerializeField] private TMP_Text _bossName;

    [Header("Data")]
    [SerializeField] private BossVSData[] _bossesData;
    [SerializeField] private float _presentationTime = 2f;

    [Header("Sounds")]
    [EventRef]
    [SerializeField] private string _defaultVSEvent = "";

    /// <summary>
    /// Sets the party shown against the boss
    /// </summary>
    public void SetInformation(CharacterInGameData[] characters)
    {
        // Counts the layouts used so far. A null character, or one with no Character, is skipped
        // without using a layout, so the party [A, null, B] fills layouts 0 and 1 and hides layout
        // 2 onward.
        int layoutID = 0;
        if (characters != null)
        {
            foreach (CharacterInGameData character in characters)
            {
                if (layoutID >= _characterLayouts.Length) break;
                if (character == null || character.Character == null) continue;

                CharacterVSLayout layout = _characterLayouts[layoutID++];
                layout.gameObject.SetActive(true);
                layout.SetInformation(character.Character.characterSprite, character.Character.characterName);
            }
        }

        // Hides every layout not filled above; with a null or empty party, this hides them all.
        for (; layoutID < _characterLayouts.Length; layoutID++)
        {
            _characterLayouts[layoutID].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the VS screen against the boss and waits the presentation time
    /// </summary>
    public IEnumerator PlayBossAnimation(BossType boss)
    {
        BossVSData data = GetBossData(boss);
        string soundEvent = _defaultVSEvent;

        if (data != null)
        {
            _bossImage.sprite = data.bossSprite;
            _bossImage.enabled = data.bossSprite != null;
            _bossName.text = data.bossName;
            // The boss's own event overrides the default only when it is non-empty; if both are
            // empty, no sound is played below.
            if (data.vsSoundEvent != "") soundEvent = data.vsSoundEvent;
        }
        else
        {
            // With no entry for the boss, it has no picture, and its name is the enum value's
            // name.
            _bossImage.enabled = false;
            _bossName.text = boss.ToString();
        }

        _vsHolder.SetActive(true);
        if (soundEvent != "") RuntimeManager.PlayOneShot(soundEvent);

        // WaitForSeconds runs on scaled time, so a time scale of 0 holds the screen until time
        // runs again.
        yield return new WaitForSeconds(_presentationTime);
    }

    private BossVSData GetBossData(BossType boss)
    {
        if (_bossesData == null) return null;

        foreach (BossVSData data in _bossesData)
        {
            if (data != null && data.bossType == boss) return data;
        }
        return null;
    }
}
