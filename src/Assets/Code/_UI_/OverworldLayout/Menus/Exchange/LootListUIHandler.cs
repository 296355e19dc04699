/*
 * Shows a scrolling horizontal row of loot slots drawn from a reusable pool. Each SetInformation
 * call returns every slot in use to the idle list. It then takes one slot per entry from the idle
 * list, or instantiates a new one under the content when the list is empty. Finally it resizes the
 * content and scrolls back to the start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LootListUIHandler : MonoBehaviour
{
    [Header("Scroll Data")]
    [SerializeField] private ScrollRect _scrollRect = null;
    [SerializeField] private RectTransform _contentTransform = null;
    [SerializeField] private HorizontalLayoutGroup _contentLayout = null;

    [Header("Item Layout List")]
    [SerializeField] private ExchangeItemUILayout _itemUILayoutTemplate = default;

    private List<ExchangeItemUILayout> _idleItemLayouts = new List<ExchangeItemUILayout>();
    private List<ExchangeItemUILayout> _inUseItemLayouts = new List<ExchangeItemUILayout>();

    public void SetInformation(ExchangeItemData[] data)
    {
        //Disables all Inuse values
        for (int i = _inUseItemLayouts.Count - 1; i >= 0; i--)
        {
            _inUseItemLayouts[i].DisableLayout();
            _idleItemLayouts.Add(_inUseItemLayouts[i]);
            _inUseItemLayouts.RemoveAt(i);
        }

        //Assigns and changes necessary values
        for (int i = 0; i < data.Length; i++)
        {
            ExchangeItemUILayout itemUILayout;

            if (_idleItemLayouts.Count > 0)
            {
                itemUILayout = _idleItemLayouts[0];
                _idleItemLayouts.RemoveAt(0);
            }
            else
            {
                itemUILayout = GenerateItemUILayoutInstance();
            }

            //Base initialization
            itemUILayout.transform.SetAsLastSibling();
            // Moving each slot to the end in turn puts the row in data order, and each slot's id
            // is its index in data.
            itemUILayout.InitializeLayout(i, OWLayoutType.LootSlot);

            itemUILayout.SetInformation(data[i]);
            itemUILayout.EnableLayout();

            _inUseItemLayouts.Add(itemUILayout);
        }

        //Updates horizontal scroll anchored position to keep up with changes

        Vector2 contentSize = _contentTransform.sizeDelta;
        // The width assumes square slots as wide as the content is tall; for example, height 100,
        // 3 slots, spacing 10 and padding 5 on each side give 300 + 20 + 10 = 330.
        contentSize.x = _contentTransform.rect.height * _inUseItemLayouts.Count + 
            _contentLayout.spacing * (_inUseItemLayouts.Count - 1) +
            _contentLayout.padding.left + _contentLayout.padding.right;

        _contentTransform.sizeDelta = contentSize;

        _scrollRect.normalizedPosition = Vector2.zero;
    }

    private ExchangeItemUILayout GenerateItemUILayoutInstance()
    {
        // Pooled instances are never destroyed, only disabled and reused.
        return Instantiate(_itemUILayoutTemplate, _contentTransform);
    }
}
