// A list of the combat's results on the loot screen (casualties or looted items): one loot layout an entry,
// more made from the template when needed, the empty-list holder shown when there is nothing to list.
using System.Collections.Generic;
using UnityEngine;

public class CombatInformationListUIHandler : MonoBehaviour
{
    [Header("Layouts")]
    [SerializeField] private LootUILayout _layoutTemplate;
    [SerializeField] private Transform _layoutsHolder;
    [SerializeField] private List<LootUILayout> _layouts = new List<LootUILayout>();

    [Header("Empty List")]
    [SerializeField] private GameObject _emptyListHolder;

    public void SetInformation(CombatLootData[] data)
    {
        int count = data != null ? data.Length : 0;

        while (_layouts.Count < count && _layoutTemplate != null)
        {
            Transform parent = _layoutsHolder != null ? _layoutsHolder : _layoutTemplate.transform.parent;
            _layouts.Add(Instantiate(_layoutTemplate, parent));
        }

        for (int i = 0; i < _layouts.Count; i++)
        {
            if (i < count)
            {
                _layouts[i].SetInformation(data[i]);
                _layouts[i].EnableLayout();
            }
            else
            {
                _layouts[i].DisableLayout();
            }
        }

        if (_emptyListHolder != null) _emptyListHolder.SetActive(count == 0);
    }
}
