/*
 * Fills a fixed set of inventory slots, numbered by index in Awake, from data up to the shorter of
 * the two arrays. Null entries hide their slot, and slots past the end of the data keep what they
 * showed before; for example, 3 entries over 5 slots leave slots 3 and 4 unchanged.
 */
using System.Collections.Generic;
using Tools;
using UnityEngine;

public class ExchangeItemListUIHandler : MonoBehaviour
{
    [Header("Item Layout List")]
    [SerializeField] private ExchangeItemUILayout[] _itemUILayouts = default;

    private void Awake()
    {
        for (int i = 0; i < _itemUILayouts.Length; i++)
        {
            _itemUILayouts[i].InitializeLayout(i, OWLayoutType.ExchangeItemSlot);
        }
    }

    public void SetInformation(ExchangeItemData[] data)
    {
        for (int i = 0; i < data.Length && i < _itemUILayouts.Length; i++)
        {
            if(data[i] == null || data[i].Equals(null))
            {
                _itemUILayouts[i].HideInformation();
                continue;
            }
            _itemUILayouts[i].SetInformation(data[i]);
        }
    }
}
