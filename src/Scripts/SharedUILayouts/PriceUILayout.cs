/*
 * Shows a number as text; the two-argument overload also colors it by whether the price can be
 * paid.
 */
using UnityEngine;
using TMPro;

public class PriceUILayout : MonoBehaviour
{
    [Header("Price")]
    [SerializeField] private TMP_Text _priceText;
    [SerializeField] private Color _normalColor = Color.yellow;
    [SerializeField] private Color _lockedColor = Color.red;

    /// <summary>
    /// This overload leaves the text color as it was.
    /// </summary>
    public void SetInformation(int price)
    { 
        _priceText.text = price.ToString();
    }

    public void SetInformation(int price, bool canBuy)
    {
        _priceText.text = price.ToString();
        _priceText.color = canBuy ? _normalColor : _lockedColor;
    }

    /// <summary>
    /// Resets to a dash in the normal color, so a later one-argument SetInformation does not keep
    /// the locked color.
    /// </summary>
    public void HideInformation()
    {
        _priceText.text = "-";
        _priceText.color = _normalColor;
    }
}
