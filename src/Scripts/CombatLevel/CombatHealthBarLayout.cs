/*
 * Fills in a combat unit's health bar. The fill image takes its sprite from the given ManaColorSO,
 * two labels show the current and maximum numbers, and the left and right border images switch to
 * the sprite pair chosen by the bar type.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CombatHealthBarLayout : MonoBehaviour
{
    [Header("Health Bar Sprites")]
    [SerializeField] private Sprite _basicBar_L = null;
    [SerializeField] private Sprite _basicBar_R = null;
    [SerializeField] private Sprite _characterWithAbilityBar_L = null;
    [SerializeField] private Sprite _characterWithAbilityBar_R = null;
    [SerializeField] private Sprite _characterNoAbilityBar_L = null;
    [SerializeField] private Sprite _characterNoAbilityBar_R = null;

    [Header("References")]
    [SerializeField] private Image _unitHealth = null;
    [SerializeField] private Image _unitHealthBorder_L = null;
    [SerializeField] private Image _unitHealthBorder_R = null;
    [SerializeField] private TMP_Text _unitCurrentHealthText = null;
    [SerializeField] private TMP_Text _unitMaxHealthText = null;

    /// <summary>
    /// Fill amount is current divided by max in floating point, so 30 of 120 gives 0.25. A bar type
    /// not listed in the switch leaves the borders showing whatever sprites they had before.
    /// </summary>
    public void SetInformation(ManaColorSO health, int current, int max, HealthBarType barType)
    {
        _unitHealth.sprite = health.healthSprite;
        _unitHealth.fillAmount = (float)current / (float)max;
        _unitCurrentHealthText.text = $"{current}";
        _unitMaxHealthText.text = $"{max}";
        switch (barType)
        {
            case HealthBarType.Basic:
                _unitHealthBorder_L.sprite = _basicBar_L;
                _unitHealthBorder_R.sprite = _basicBar_R;
                break;
            case HealthBarType.CombatCharacterWithAbility:
                _unitHealthBorder_L.sprite = _characterWithAbilityBar_L;
                _unitHealthBorder_R.sprite = _characterWithAbilityBar_R;
                break;
            case HealthBarType.CombatCharacterNoAbility:
                _unitHealthBorder_L.sprite = _characterNoAbilityBar_L;
                _unitHealthBorder_R.sprite = _characterNoAbilityBar_R;
                break;
        }
    }
}
