/*
 * Shows a fixed set of icon entries. The first icons.Length entries get an icon and text and are
 * shown, and the rest are hidden.
 */
using UnityEngine;

public class UnitEffectListLayout : MonoBehaviour
{
    [Header("Data")]
    [SerializeField] private CombatInfoIconLayout[] _slotList;
    [SerializeField] private InfoListType _listType;
    [SerializeField] private TooltipType _tooltipType = TooltipType.ChStatus;

    private void Awake()
    {
        // At Awake, each entry receives its own index along with the list and tooltip types.
        for (int e = 0; e < _slotList.Length; e++) 
        {
            _slotList[e].SetInnerInformation(e, _listType, _tooltipType);
        }
    }

    public void SetInformation(int infoFromID, Sprite[] icons, string[] texts, bool showText)
    {
        for (int i = 0; i < _slotList.Length; i++)
        {
            // texts needs at least as many entries as icons. Icons beyond the number of entries
            // are not shown.
            if (i < icons.Length)
            {
                _slotList[i].SetInformation(infoFromID, icons[i], texts[i], showText);
                _slotList[i].SetActivation(true);
            }
            else
            {
                _slotList[i].HideInformation();
            }
        }
    }
}
