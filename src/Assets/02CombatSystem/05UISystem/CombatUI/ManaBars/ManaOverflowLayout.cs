/*
 * Shows an overflow box that holds a list of mana colors. The first _exposedSlots.Length entries
 * are drawn as icons, the rest are counted as "+N", and a looping pulse text shows the count times
 * a per-mana self-damage percentage. It also keeps a list of ManaJumperHandler jumps that callers
 * register and unregister through AddJump and RemoveJump. When mana is removed, stored entries go
 * first, oldest first, and then pending jumps are disrupted. After each change the title alpha,
 * icons, hidden counter and damage text are refreshed from StoredSlots. Awake must run before any
 * update, because it creates the tween that UpdateDamageText plays and pauses.
 */
using FMODUnity;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ManaOverflowLayout : MonoBehaviour, IOverflowUIJumpInfo
{
    [Header("Overflow References")]
    [SerializeField] private TMP_Text _overflowTitle;
    [SerializeField] private Image[] _exposedSlots;
    [SerializeField] private TMP_Text _hiddenSlotCounterText;
    [SerializeField] private TMP_Text _damageFeedbackText;
    [Header("Title Data")]
    [SerializeField] private float _noManaTransparency = 0.5f;

    [Header("Audio Events")]
    [EventRef]
    [SerializeField] private string _overflowFillEvent = "";
    [EventRef]
    [SerializeField] private string _overflowRemoveEvent = "";

    [Header("Tween Data")]
    [SerializeField] private float _damageTextTime = 1.0f;
    [SerializeField] private Color _damageTextEndColor = Color.red;
    [SerializeField] private float _damageTextEndScale = 1.5f;

    /// <summary>
    /// Jumps registered with AddJump. Removal and depletion can disrupt them, but only RemoveJump
    /// takes them out of this list.
    /// </summary>
    List<ManaJumperHandler> _currentJumps = new List<ManaJumperHandler>();
    /// <summary>
    /// Ordered oldest first, and that order is also the order of the exposed icons.
    /// </summary>
    private List<ManaColorSO> StoredSlots { get; set; } = new List<ManaColorSO>();
    private WaitForSeconds _waitForOverflowTimer;
    private Sequence _damageTextTween;

    #region Getters & Setters
    public Vector3 OverflowBoxPosition => transform.position;
    #endregion

    #region External Animation Methods
    public IEnumerator SimpleAddToOverflow(ManaColorSO mana)
    {
        AddManaToOverflow(mana);

        yield return _waitForOverflowTimer;
    }

    /// <summary>
    /// Only the one new entry is drawn instead of a full refresh. For example, with 4 exposed
    /// slots, a fifth mana lands at index 4, so no icon changes and the hidden text becomes "+1".
    /// </summary>
    public void AddManaToOverflow(ManaColorSO mana)
    {
        RuntimeManager.PlayOneShot(_overflowFillEvent);

        StoredSlots.Add(mana);
        int slotIndex = StoredSlots.Count - 1;
        if (slotIndex < _exposedSlots.Length)
        {
            SetSlotSprite(slotIndex, mana.manaSprite);
            SetSlotAvailability(slotIndex, true);
        } else
        {
            UpdateHiddenSlotText();
        }

        UpdateDamageText();
        UpdateTitle();
    }

    public IEnumerator OnOverflowManaRemoveCoroutine(int amount)
    {
        OnOverflowManaRemove(amount);

        yield return _waitForOverflowTimer;
    }

    /// <summary>
    /// Empties the box and disrupts every registered jump, then refreshes all displays.
    /// </summary>
    public IEnumerator OnStoredManaDeplete()
    {
        RuntimeManager.PlayOneShot(_overflowRemoveEvent);

        StoredSlots.Clear();

        foreach (ManaJumperHandler jump in _currentJumps)
        {
            jump.DisruptJump();
        }

        UpdateTitle();
        UpdateExposedSlots();
        UpdateHiddenSlotText();
        UpdateDamageText();

        yield return _waitForOverflowTimer;
    }

    /// <summary>
    /// Example: amount 3, with 1 stored mana and 2 jumps registered. The first pass removes the
    /// stored mana, and the next two disrupt jumps 0 and 1. jumpIndex advances instead of removing
    /// from _currentJumps, and the loop stops early once no jumps remain.
    /// </summary>
    public void OnOverflowManaRemove(int amount)
    {
        RuntimeManager.PlayOneShot(_overflowRemoveEvent);

        int jumpIndex = 0;
        for (int i = 0; i < amount; i++)
        {
            // If nothing in overflow box, remove ongoing jumps if possible
            if (StoredSlots.Count <= 0)
            {
                if (jumpIndex >= _currentJumps.Count)
                {
                    break;
                }

                _currentJumps[jumpIndex].DisruptJump();
                jumpIndex++;
            }
            else
            {
                StoredSlots.RemoveAt(0);
            }
        }

        UpdateTitle();
        UpdateExposedSlots();
        UpdateHiddenSlotText();
        UpdateDamageText();
    }

    public IEnumerator WaitForManaOverflowTime()
    {
        yield return _waitForOverflowTimer;
    }
    #endregion

    #region Internal Set Methods
    private void SetSlotAvailability(int index, bool available)
    {
        _exposedSlots[index].enabled = available;
    }

    private void SetSlotSprite(int index, Sprite sprite)
    {
        _exposedSlots[index].sprite = sprite;
    }
    #endregion

    #region Update Methods
    private void UpdateTitle()
    {
        int storedAmount = StoredSlots.Count;

        Color newColor = _overflowTitle.color;
        // The title is fully opaque while anything is stored, and dimmed to _noManaTransparency
        // when the box is empty.
        newColor.a = storedAmount > 0 ? 1.0f : _noManaTransparency;
        _overflowTitle.color = newColor;
    }

    private void UpdateExposedSlots()
    {
        int storedAmount = StoredSlots.Count;

        for (int slotIndex = 0; slotIndex < _exposedSlots.Length; slotIndex++)
        {
            if (slotIndex < storedAmount)
            {
                SetSlotSprite(slotIndex, StoredSlots[slotIndex].manaSprite);
                SetSlotAvailability(slotIndex, true);

            } else
            {
                SetSlotAvailability(slotIndex, false);
            }
        }
    }

    private void UpdateHiddenSlotText()
    {
        int availableSlots = _exposedSlots.Length;
        // Example: 4 exposed slots and 6 stored entries give "+2". Six or fewer stored entries of
        // that kind, that is 4 or fewer, give an empty string.
        int storedAmount = StoredSlots.Count - availableSlots;
        string output = storedAmount > 0 ? $"+{storedAmount}" : "";
        
        _hiddenSlotCounterText.text = output;
    }

    private void UpdateDamageText()
    {
        int storedAmount = StoredSlots.Count;
        string output = "";

        if (storedAmount > 0)
        {
            // For instance, if the per-mana percentage were 10, 3 stored entries would read "30%
            // Self Damage!". The pulse plays only while the text is non-empty.
            output = $"{storedAmount * Tools.Utils.characterDamagePercentagePerManaOverflow}% Self Damage!";
            _damageTextTween.Play();
        } else
        {
            // Pausing leaves the text at whatever color and scale the pulse had reached, and the
            // text itself is cleared below.
            _damageTextTween.Pause();
        }

        _damageFeedbackText.text = output;
    }
    #endregion

    #region Jump Methods
    public void AddJump(ManaJumperHandler jump)
    {
        _currentJumps.Add(jump);
    }

    public void RemoveJump(ManaJumperHandler jump)
    {
        _currentJumps.Remove(jump);
    }
    #endregion

    private void Awake()
    {
        // Also sets the empty starting look: dim title, blank texts and hidden icons.
        _waitForOverflowTimer = new WaitForSeconds(Tools.UtilsUI.overflowTimer);

        // Start with inactive overflow
        UpdateTitle();
        _hiddenSlotCounterText.text = "";
        _damageFeedbackText.text = "";
        foreach (Image slot in _exposedSlots)
        {
            slot.enabled = false;
        }

        // Set Damage Text Feedback Effect
        _damageTextTween = DOTween.Sequence();
        Tween t1 = _damageFeedbackText.DOColor(_damageTextEndColor, _damageTextTime);
        Tween t2 = _damageFeedbackText.rectTransform.DOScale(_damageTextEndScale, _damageTextTime);

        _damageTextTween.Append(t1);
        _damageTextTween.Join(t2);

        // A loop count of -1 repeats forever, and Yoyo swings back and forth between the start
        // values and the end color and scale.
        _damageTextTween.SetLoops(-1, LoopType.Yoyo);

        _damageTextTween.Pause();
    }
}
