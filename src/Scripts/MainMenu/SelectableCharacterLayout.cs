using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script that controls the layout of the characters that can be selected
/// </summary>
public class SelectableCharacterLayout : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Image _characterImage;
    [SerializeField] private Image _characterBackImage;
    [SerializeField] private Image _selectedImage;

    [SerializeField] private GameObject _theWitnessAch;
    [SerializeField] private GameObject _theDivineAch;
    [SerializeField] private Button _characterButton;

    /// <summary>
    /// Sets the information of the character
    /// </summary>
    /// <param name="portrait">Portrait</param>
    /// <param name="noPortrait">Portrait without happy face</param>
    /// <param name="selectable">If its selectable</param>
    public void SetInformation(Sprite portrait, Sprite noPortrait, bool selectable, bool theWitnessAchieved = false, bool theDivineAchieved = false)
    {
        _characterImage.sprite = portrait;
        _characterBackImage.sprite = noPortrait;

        // Exactly one of the two images is visible. The button is clickable only when the
        // character is selectable.
        _characterImage.enabled = selectable;
        _characterBackImage.enabled = !selectable;
        _characterButton.interactable = selectable;

        // Both markers default to false, so callers that omit them hide them.
        _theWitnessAch.SetActive(theWitnessAchieved);
        _theDivineAch.SetActive(theDivineAchieved);
    }

    /// <summary>
    /// Highlights the character as if it was selected
    /// </summary>
    /// <param name="selected">If it was selected</param>
    public void CharacterSelection(bool selected)
    {
        // Only toggles the highlight; the button's interactable state is left unchanged.
        _selectedImage.enabled = selected;
    }
}
