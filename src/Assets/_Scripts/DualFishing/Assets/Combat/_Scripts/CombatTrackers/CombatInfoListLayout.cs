/*
 * Lays out a horizontal list of combat info icons, such as passives, under a title. Each
 * SetInformation overload reuses the pooled icons, creates more when the input is longer, and
 * deactivates the extras. It then colors the title and underline by whether the list has entries
 * and sizes the list width to the icon count. The overloads differ only in where text and IDs come
 * from.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CombatInfoListLayout : MonoBehaviour
{
    [Header("Data")]
    [SerializeField] private CombatInfoIconLayout _slotTemplate;
    [SerializeField] private RectTransform _listRectTransform;
    [SerializeField] private InfoListType _listType;
    [SerializeField] private TooltipType _tooltipType = TooltipType.InfoPassive;

    [Header("Title Data")]
    [SerializeField] private TMPro.TMP_Text _listTitle;
    [SerializeField] private Image _listUnderline;
    [SerializeField] private Color _hasItemColor = Color.white;
    [SerializeField] private Color _noItemColor = Color.white;

    /// <summary>
    /// A pool that only grows here; icons are deactivated, never destroyed, and are reused by later
    /// calls.
    /// </summary>
    private List<CombatInfoIconLayout> _iconSlots = new List<CombatInfoIconLayout>();

    #region Setting Information

    public void SetInformation(int infoFromID, Sprite[] icons, float maxListWidth, bool showText)
    {
        // Reuses existing icons for the first icons.Length entries and deactivates the rest.
        for (int i = 0; i < _iconSlots.Count; i++)
        {
            if (i < icons.Length)
            {
                _iconSlots[i].SetInformation(infoFromID, icons[i], "", showText);
                _iconSlots[i].SetActivation(true);
            }
            else
            {
                _iconSlots[i].SetActivation(false);
            }
        }

        // Creates the icons still missing, so the pool's count reaches icons.Length.
        for (int i = _iconSlots.Count; i < icons.Length; i++)
        {
            GenerateNewSlot();
            _iconSlots[i].SetInformation(infoFromID, icons[i], "", showText);
            _iconSlots[i].SetActivation(true);
        }

        // An empty list gets _noItemColor on its title and underline, and a list with icons gets
        // _hasItemColor.
        Color color = (icons.Length != 0) ? _hasItemColor : _noItemColor;
        _listTitle.color = color;
        _listUnderline.color = color;

        Vector2 size = _listRectTransform.sizeDelta;
        // The width allows one square of the list's height per icon, capped by maxListWidth.
        // Example: 3 icons at height 40 give 120, which a maxListWidth of 100 limits to 100.
        size.x = Mathf.Min(maxListWidth, icons.Length * _listRectTransform.rect.height);
        _listRectTransform.sizeDelta = size;
    }

    /// <summary>
    /// texts must have at least icons.Length entries; every icon here shares infoFromID.
    /// </summary>
    public void SetInformation(int infoFromID, Sprite[] icons, string[] texts, float maxListWidth, bool showText)
    {
        for (int i = 0; i < _iconSlots.Count; i++)
        {
            if (i < icons.Length)
            {
                _iconSlots[i].SetInformation(infoFromID, icons[i], texts[i], showText);
                _iconSlots[i].SetActivation(true);
            }
            else
            {
                _iconSlots[i].SetActivation(false);
            }
        }

        for (int i = _iconSlots.Count; i < icons.Length; i++)
        {
            GenerateNewSlot();
            _iconSlots[i].SetInformation(infoFromID, icons[i], texts[i], showText);
            _iconSlots[i].SetActivation(true);
        }

        Color color = (icons.Length != 0) ? _hasItemColor : _noItemColor;
        _listTitle.color = color;
        _listUnderline.color = color;

        Vector2 size = _listRectTransform.sizeDelta;
        size.x = Mathf.Min(maxListWidth, icons.Length * _listRectTransform.rect.height);
        _listRectTransform.sizeDelta = size;
    }

    /// <summary>
    /// The arrays are read together by index, so infoFromIDs, slotIDs and texts each need at least
    /// icons.Length entries. Each icon gets its own IDs.
    /// </summary>
    public void SetInformation(int[] infoFromIDs, int[] slotIDs, Sprite[] icons, string[] texts, float maxListWidth, bool showText)
    {
        for (int i = 0; i < _iconSlots.Count; i++)
        {
            if (i < icons.Length)
            {
                _iconSlots[i].SetInformation(infoFromIDs[i], slotIDs[i], icons[i], texts[i], showText);
                _iconSlots[i].SetActivation(true);
            }
            else
            {
                _iconSlots[i].SetActivation(false);
            }
        }

        for (int i = _iconSlots.Count; i < icons.Length; i++)
        {
            GenerateNewSlot();
            _iconSlots[i].SetInformation(infoFromIDs[i], slotIDs[i], icons[i], texts[i], showText);
            _iconSlots[i].SetActivation(true);
        }

        Color color = (icons.Length != 0) ? _hasItemColor : _noItemColor;
        _listTitle.color = color;
        _listUnderline.color = color;

        Vector2 size = _listRectTransform.sizeDelta;
        size.x = Mathf.Min(maxListWidth, icons.Length * _listRectTransform.rect.height);
        _listRectTransform.sizeDelta = size;
    }

    /// <summary>
    /// Deactivates every icon and switches the title to the empty color, without changing the list
    /// width.
    /// </summary>
    public void HideInformation()
    {
        for (int i = 0; i < _iconSlots.Count; i++)
        {
            _iconSlots[i].SetActivation(false);
        }

        _listTitle.color = _noItemColor;
        _listUnderline.color = _noItemColor;
    }

    #endregion

    #region Generating Slots

    private void GenerateNewSlot()
    {
        CombatInfoIconLayout newSlot = Instantiate(_slotTemplate, _listRectTransform);

        _iconSlots.Add(newSlot);

        // The slot ID is the icon's index in the pool, and each icon also records this list's type
        // and tooltip type.
        newSlot.SetInnerInformation(_iconSlots.Count - 1, _listType, _tooltipType);
    }

    #endregion
}
