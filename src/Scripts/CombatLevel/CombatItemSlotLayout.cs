/*
 * Shows one combat item slot's icon, with a consumed label visible only when the item is marked
 * consumed, and can hide the whole slot.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CombatItemSlotLayout : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Image _itemImage = null;
    [SerializeField] private TMP_Text _consumedText = null;

    public void SetInformation(Sprite icon, bool consumed)
    {
        _itemImage.sprite = icon;
        _itemImage.enabled = true;
        _consumedText.enabled = consumed;
    }

    public void SetActivation(bool enabled)
    {
        gameObject.SetActive(enabled);
    }
}
