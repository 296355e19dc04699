/*
 * Draws a health bar in one of two modes. One shows current over max with a partial fill; the
 * other shows a full bar with only the max, centered. Each mode turns its own text group on and
 * the other off, and both modes show the object.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HealthBarLayout : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Image _unitHealth;
    [SerializeField] private GameObject _fullHealthGroup;
    [SerializeField] private GameObject _maxHealthGroup;

    [SerializeField] private TMP_Text _unitCurrentHealthText;
    [SerializeField] private TMP_Text _unitMaxHealthText;
    [SerializeField] private TMP_Text _centeredMaxHealth;

    public void SetInformation(ManaColorSO health, int current, int max)
    {
        _unitHealth.sprite = health.healthSprite;
        // Example: 7 of 10 gives a fill of 0.7; max should be positive for the fill to stay
        // between 0 and 1.
        _unitHealth.fillAmount = (float)current / (float)max;
        _unitCurrentHealthText.text = $"{current}";
        _unitMaxHealthText.text = $"{max}";

        _maxHealthGroup.SetActive(false);
        _fullHealthGroup.SetActive(true);

        gameObject.SetActive(true);
    }

    public void SetInformation(ManaColorSO health, int max)
    {
        _unitHealth.sprite = health.healthSprite;
        _unitHealth.fillAmount = 1f;
        _centeredMaxHealth.text = $"{max}";

        _fullHealthGroup.SetActive(false);
        _maxHealthGroup.SetActive(true);

        gameObject.SetActive(true);
    }

    public void HideInformation()
    {
        gameObject.SetActive(false);
    }
}
