/*
 * Fills a unit info panel from values passed in: the name and sprite, a colored health bar whose
 * fill is the ratio of current to maximum health, and optional health numbers. The panel and its
 * info button are shown or hidden separately.
 */
using UnityEngine;
using UnityEngine.UI;

public class BasicUnitInfoHolder : MonoBehaviour
{
    [Header("Panel Data")]
    [SerializeField] private GameObject _unitInfoPanel;
    [SerializeField] private GameObject _infoButton;

    [Header("Unit Data")]
    [SerializeField] private Text _unitName;
    [SerializeField] private Image _unitImage;
    [SerializeField] private Image _healthBarImage;
    [SerializeField] private GameObject _healthTextHolder;
    [SerializeField] private Text _currentHealthText;
    [SerializeField] private Text _maximumHealthText;

    public void EnableUnitInfo(bool enable)
    {
        _unitInfoPanel.SetActive(enable);
    }

    public void EnableInfoButton(bool enable)
    {
        _infoButton.SetActive(enable);
    }

    public void FillUnitNameAndSprite(string unitName, Sprite unitSprite)
    {
        _unitName.text = unitName;
        _unitImage.sprite = unitSprite;
    }

    public void FillUnitHealth(int currentHealth, int maxHealth, Color healthColor, bool showNumbers)
    {
        _healthBarImage.color = healthColor;
        // The fill runs from 0 to 1 while currentHealth stays between 0 and maxHealth, so
        // maxHealth is expected to be positive. For example, 30 of 120 gives 0.25.
        _healthBarImage.fillAmount = (float)currentHealth / (float)maxHealth;
        _currentHealthText.text = "" + currentHealth;
        _maximumHealthText.text = "" + maxHealth;

        //show or hide the health numbers
        _healthTextHolder.SetActive(showNumbers);
    }
}
