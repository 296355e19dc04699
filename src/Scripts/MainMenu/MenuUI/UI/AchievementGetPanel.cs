/*
 * A popup panel that fills in a name, an image and an optional "the" label, then shows itself.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AchievementGetPanel : MonoBehaviour {
    [Header("References")]
    [SerializeField] private TMP_Text _entityName = null;
    [SerializeField] private Image _entityImage = null;
    [SerializeField] private GameObject _theText = null;

    public void ShowInformation(string name, Sprite sprite, bool useThe = false) {
        // An empty name or null sprite leaves the previous text or image in place.
        if (_entityName != null && name != "") {
            _entityName.text = name;
        }

        if (_entityImage != null && sprite != null) {
            _entityImage.sprite = sprite;
        }

        // The label is set on every call, and is hidden unless useThe is passed.
        if (_theText) {
            _theText.SetActive(useThe);
        }

        gameObject.SetActive(true);
    }

    public void HideInformation() {
        gameObject.SetActive(false);
    }
}
