/*
 * Uses the same pooling scheme as the loot list, for outsider characters. Slots in use are
 * disabled and moved to the idle list. Slots are then reused from the front of that list, or
 * instantiated from the template when it is empty, and re-enabled in data order with OutsiderSlot
 * as their type.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OutsidersListUIHandler : MonoBehaviour
{
    [Header("Scroll Data")]
    [SerializeField] private ScrollRect _scrollRect = null;
    [SerializeField] private RectTransform _contentTransform = null;
    [SerializeField] private HorizontalLayoutGroup _contentLayout = null;

    [Header("Character Layout List")]
    [SerializeField] private ExchangeCharacterUILayout _characterUILayoutTemplate = default;

    private List<ExchangeCharacterUILayout> _idleCharacterLayouts = new List<ExchangeCharacterUILayout>();
    private List<ExchangeCharacterUILayout> _inUseCharacterLayouts = new List<ExchangeCharacterUILayout>();

    public void SetInformation(ExchangeCharacterData[] data)
    {
        //Disables all Inuse values
        for (int i = _inUseCharacterLayouts.Count - 1; i >= 0; i--)
        {
            _inUseCharacterLayouts[i].DisableLayout();
            _idleCharacterLayouts.Add(_inUseCharacterLayouts[i]);
            _inUseCharacterLayouts.RemoveAt(i);
        }

        //Assigns and changes necessary values
        for (int i = 0; i < data.Length; i++)
        {
            ExchangeCharacterUILayout charUILayout;

            if (_idleCharacterLayouts.Count > 0)
            {
                charUILayout = _idleCharacterLayouts[0];
                _idleCharacterLayouts.RemoveAt(0);
            }
            else
            {
                charUILayout = GenerateCharacterUILayoutInstance();
            }

            //Base initialization
            charUILayout.transform.SetAsLastSibling();
            // Ids restart at 0 on every call, so a slot's id is its current index in data, not a
            // fixed identity.
            charUILayout.InitializeLayout(i, OWLayoutType.OutsiderSlot);

            charUILayout.SetInformation(data[i]);
            charUILayout.EnableLayout();

            _inUseCharacterLayouts.Add(charUILayout);
        }

        //Updates horizontal scroll anchored position to keep up with changes

        Vector2 contentSize = _contentTransform.sizeDelta;
        // Content width is the slot count times the content height, plus gaps and padding; for
        // example, height 80, 4 slots, spacing 8 and padding 12 on each side give 320 + 24 + 24 =
        // 368.
        contentSize.x = _contentTransform.rect.height * _inUseCharacterLayouts.Count + 
            _contentLayout.spacing * (_inUseCharacterLayouts.Count - 1) +
            _contentLayout.padding.left + _contentLayout.padding.right;

        _contentTransform.sizeDelta = contentSize;

        // A zero normalized position puts a horizontal scroll at its left end, so the row starts
        // from the first outsider after each refresh.
        _scrollRect.normalizedPosition = Vector2.zero;
    }

    private ExchangeCharacterUILayout GenerateCharacterUILayoutInstance()
    {
        return Instantiate(_characterUILayoutTemplate, _contentTransform);
    }
}
