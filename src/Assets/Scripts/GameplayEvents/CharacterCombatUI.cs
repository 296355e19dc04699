/*
 * Drives one character's combat panel: a health bar with current and maximum text, and a row of
 * status-effect slots filled from index 0 upward. Health and effect events are pushed in through
 * the public callbacks. The panel's visible state can be captured with GetCharacterContentCopy
 * into a CharacterCombatUIContent and later put back with UpdateUIContent, so one panel can show
 * different characters in turn. Removing effects shifts later slots left, so the active slots stay
 * together at the start of the row.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharacterCombatUI : MonoBehaviour
{
    [Header("UI Data")]
    public Image healthBarImage;
    public Text currentHealthText;
    public Text maximumHealthText;
    public Image[] statusEffectIcons;
    public TextMeshProUGUI[] statusEffectTexts;

    [Header("UI Locations")]
    public GameObject uiRootLocation;

    /// <summary>
    /// Held as a float so that dividing by an int maximum gives a fraction, e.g. 30 / 120 = 0.25
    /// fill, not integer division to 0.
    /// </summary>
    private float _currentHealth;

    /// <summary>
    /// Shows the root and draws health from a CharacterCombat, but leaves the status-effect slots
    /// as they are.
    /// </summary>
    public void InitializeData(CharacterCombat data)
    {
        uiRootLocation.SetActive(true);
        healthBarImage.color = data.HealthColor.healthColor;
        _currentHealth = data.CurrentHealth;
        healthBarImage.fillAmount = _currentHealth / data.MaximumHealth;
        currentHealthText.text = $"{_currentHealth}";
        maximumHealthText.text = $"{data.MaximumHealth}";
    }

    public void UpdateData(Color healthColor, int currentHealth, int maxHealth)
    {
        healthBarImage.color = healthColor;
        _currentHealth = currentHealth;
        healthBarImage.fillAmount = _currentHealth / maxHealth;
        currentHealthText.text = $"{_currentHealth}";
        maximumHealthText.text = $"{maxHealth}";
    }

    /// <summary>
    /// Hides the root and every icon; slot texts and sprites stay and are overwritten by the next
    /// apply or restore.
    /// </summary>
    public void FinalizeUI()
    {
        uiRootLocation.SetActive(false);
        for (int i = 0; i < statusEffectIcons.Length; i++)
        {
            statusEffectIcons[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Restores a snapshot from GetCharacterContentCopy; when hasData is false only the root is
    /// hidden and the slots keep their current state.
    /// </summary>
    public void UpdateUIContent(CharacterCombatUIContent data)
    {
        if (data.hasData)
        {
            uiRootLocation.SetActive(true);
            healthBarImage.color = data.healthColor;
            _currentHealth = data.currentHealth;
            healthBarImage.fillAmount = data.healthFillAmount;
            currentHealthText.text = data.currentHealthText;
            maximumHealthText.text = data.maximumHealthText;
            OnStatusEffectSet(data.statusContent);
        }
        else
        {
            uiRootLocation.SetActive(false);
        }
    }

    // ---------------------------------------------------------------
    // Callbacks

    public void OnHealed(int currentHealth, int maxHealth)
    {
        _currentHealth = currentHealth;
        healthBarImage.fillAmount = _currentHealth / maxHealth;
        currentHealthText.text = $"{_currentHealth}";
        maximumHealthText.text = $"{maxHealth}";
    }

    public void OnDamaged(int currentHealth, int maxHealth)
    {
        _currentHealth = currentHealth;
        healthBarImage.fillAmount = _currentHealth / maxHealth;
        currentHealthText.text = $"{_currentHealth}";
        maximumHealthText.text = $"{maxHealth}";
    }

    public void OnMaximumHealthChanged(int currentHealth, int maxHealth)
    {
        _currentHealth = currentHealth;
        healthBarImage.fillAmount = _currentHealth / maxHealth;
        currentHealthText.text = $"{_currentHealth}";
        maximumHealthText.text = $"{maxHealth}";
    }

    public void OnHealthColorChanged(Color color)
    {
        healthBarImage.color = color;
    }

    /// <summary>
    /// Expects effects and statusEffectTexts to be at least as long as statusEffectIcons, since
    /// every icon index is read from both.
    /// </summary>
    public void OnStatusEffectSet(StatusEffectUIContent[] effects)
    {
        for (int i = 0; i < statusEffectIcons.Length; i++)
        {
            statusEffectIcons[i].sprite = effects[i].icon;
            statusEffectTexts[i].text = effects[i].text;
            statusEffectIcons[i].gameObject.SetActive(effects[i].active);
        }
    }

    public void OnStatusEffectApplied(int id, string effectText, StatusEffectInfoSO effectInfo)
    {
        if (id < 0 || id >= statusEffectIcons.Length) return;
        var currentIcon = statusEffectIcons[id];
        var currentText = statusEffectTexts[id];
        currentIcon.sprite = effectInfo == null ? null : effectInfo.icon;
        currentText.text = effectText;
        currentIcon.gameObject.SetActive(true);
    }

    public void OnStatusEffectUpdated(string displayText, int id)
    {
        if (id < 0 || id >= statusEffectIcons.Length) return;
        statusEffectTexts[id].text = displayText;
    }

    /// <summary>
    /// Writes only the first min(slot count, displayTexts.Length) texts; slots past a shorter array
    /// keep their old text.
    /// </summary>
    public void OnAllStatusEffectUpdated(string[] displayTexts)
    {
        var numTexts = displayTexts.Length;
        for (int i = 0; i < statusEffectTexts.Length; i++)
        {
            if (i >= numTexts) break;
            statusEffectTexts[i].text = displayTexts[i];
        }
    }

    /// <summary>
    /// Hides the removed slot, then shifts each later active slot one step left. For example, with
    /// slots 0 to 3 active and id 1 removed, slot 2 moves into 1 and slot 3 into 2, leaving 0 to 2
    /// active. The shift stops at the first inactive slot, so it relies on the active slots being
    /// contiguous.
    /// </summary>
    public void OnStatusEffectRemoved(int id)
    {
        if (id < 0 || id >= statusEffectIcons.Length) return;
        var currentIcon = statusEffectIcons[id];
        var currentText = statusEffectTexts[id];
        statusEffectIcons[id].gameObject.SetActive(false);
        for (int i = id + 1; i < statusEffectIcons.Length; i++)
        {
            if (statusEffectIcons[i].gameObject.activeInHierarchy == false) break;
            currentIcon.sprite = statusEffectIcons[i].sprite;
            currentText.text = statusEffectTexts[i].text;
            currentIcon.gameObject.SetActive(true);
            currentIcon = statusEffectIcons[i];
            currentText = statusEffectTexts[i];
            currentIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Text updates run before the removals, so an id in both lists still gets its text set before
    /// it is hidden.
    /// </summary>
    public void OnAllStatusEffectsRemovedAndUpdated(int[] removedIDs, int[] updatedIDs, string[] updatedTexts)
    {
        if (updatedIDs != null)
        {
            for (int i = 0; i < updatedIDs.Length; i++)
            {
                var id = updatedIDs[i];
                statusEffectTexts[id].text = updatedTexts[i];
            }
        }

        for (int i = 0; i < removedIDs.Length; i++)
        {
            var id = removedIDs[i];
            if (id < 0 || id >= statusEffectIcons.Length) continue;
            statusEffectIcons[id].gameObject.SetActive(false);
        }

        // Compaction: each hidden slot i pulls in the next active slot after it. currentIndex
        // marks how far the search has gone, so no slot is scanned twice. For example, [A, -, B,
        // -, C] becomes [A, B, C, -, -]: slot 1 takes B from 2, slot 2 takes C from 4, and the
        // loop stops once the search reaches the last slot.
        var currentIndex = 0;
        for (int i = 0; i < statusEffectIcons.Length; i++)
        {
            if (statusEffectIcons[i].gameObject.activeInHierarchy == false)
            {
                for (int j = Mathf.Max(currentIndex, i) + 1; j < statusEffectIcons.Length; j++)
                {
                    currentIndex = j;
                    if (statusEffectIcons[j].gameObject.activeInHierarchy)
                    {
                        statusEffectIcons[i].sprite = statusEffectIcons[j].sprite;
                        statusEffectTexts[i].text = statusEffectTexts[j].text;
                        statusEffectIcons[i].gameObject.SetActive(true);
                        statusEffectIcons[j].gameObject.SetActive(false);
                        break;
                    }
                }

                if (currentIndex >= statusEffectIcons.Length - 1)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Builds the snapshot that UpdateUIContent restores. hasData comes from whether the root is
    /// active, and sprites are kept by reference.
    /// </summary>
    public CharacterCombatUIContent GetCharacterContentCopy()
    {
        var content = new CharacterCombatUIContent(uiRootLocation.activeInHierarchy);
        content.SetHealth(healthBarImage, _currentHealth, currentHealthText, maximumHealthText);
        content.SetStatusEffects(statusEffectIcons, statusEffectTexts);
        return content;
    }
}

/// <summary>
/// Plain snapshot of a CharacterCombatUI's visible state. The UI controls are read only in
/// SetHealth and SetStatusEffects, so later changes to the panel do not alter it.
/// </summary>
public class CharacterCombatUIContent
{
    public bool hasData;
    public Color healthColor;
    public float currentHealth;
    public float healthFillAmount;
    public string currentHealthText;
    public string maximumHealthText;

    public StatusEffectUIContent[] statusContent;

    public CharacterCombatUIContent(bool hasData)
    {
        this.hasData = hasData;
    }

    public void SetHealth(Image health, float current, Text currentText, Text maxText)
    {
        healthColor = health.color;
        healthFillAmount = health.fillAmount;
        currentHealth = current;
        currentHealthText = currentText.text;
        maximumHealthText = maxText.text;
    }

    /// <summary>
    /// Needs texts to be at least as long as icons. Each slot's active flag is taken from its
    /// icon's GameObject.
    /// </summary>
    public void SetStatusEffects(Image[] icons, TextMeshProUGUI[] texts)
    {
        statusContent = new StatusEffectUIContent[icons.Length];
        for (int i = 0; i < icons.Length; i++)
        {
            statusContent[i] = new StatusEffectUIContent(icons[i].gameObject.activeInHierarchy, texts[i].text, icons[i].sprite);
        }
    }
}

public class StatusEffectUIContent
{
    public bool active;
    public string text;
    public Sprite icon;

    public StatusEffectUIContent(bool active, string text, Sprite icon)
    {
        this.active = active;
        this.text = text;
        this.icon = icon;
    }
}
