/*
 * Fixed party-member slots that get their index as id in Awake and are filled from data index by
 * index. A null entry hides its slot, and when there are more slots than entries the extra slots
 * are left alone and keep their old content.
 */
using System.Collections.Generic;
using Tools;
using UnityEngine;

public class ExchangeMembersUIHandler : MonoBehaviour
{
    [Header("Character Layout List")]
    [SerializeField] private ExchangeCharacterUILayout[] _characterUILayouts = default;

    private void Awake()
    {
        for (int i = 0; i < _characterUILayouts.Length; i++)
        {
            _characterUILayouts[i].InitializeLayout(i, OWLayoutType.ExchangeMemberSlot);
        }
    }

    public void SetInformation(ExchangeCharacterData[] data)
    {
        for (int i = 0; i < data.Length && i < _characterUILayouts.Length; i++)
        {
            if (data[i] == null || data[i].Equals(null))
            {
                _characterUILayouts[i].HideInformation();
                continue;
            }
            _characterUILayouts[i].SetInformation(data[i]);
        }
    }
}
