/*
 * Shows the lucky mana chance as a percentage with a color sprite, plays its sound on request, and
 * sends tooltip show and hide requests to CombatManager on hover. The tooltip uses a fixed type
 * and -1 IDs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LuckyManaLayout : MonoBehaviour, ITooltipable
{
    [Header("References")]
    [SerializeField] private RectTransform _luckyRect;
    [SerializeField] private TMP_Text _luckyText;
    [SerializeField] private Image _luckyColorImage;

    [Header("Audio Events")]
    [FMODUnity.EventRef]
    [SerializeField] private string _luckyManaEvent = "";

    /// <summary>
    /// The world position of this layout's transform.
    /// </summary>
    public Vector3 LayoutPosition { get { return transform.position; } }

    public TooltipType TooltipType { get { return TooltipType.LuckyBlue; } }
    public int TooltipInfoFromID { get { return -1; } }
    public int TooltipSlotID { get { return -1; } }


    #region Setting Information

    /// <summary>
    /// A full mana bar always shows "0%"; otherwise the given number is shown, so 25 displays as
    /// "25%".
    /// </summary>
    public void SetInformation(bool manaBarFull, int luckyPercentage, ManaColorSO color)
    {
        _luckyText.text = (manaBarFull) ? "0%" : $"{luckyPercentage}%";

        // The color is shown through its mana cost sprite.
        _luckyColorImage.sprite = color.manaCostSprite;
    }

    #endregion

    #region Playing Audio

    public void PlayLuckyManaSound()
    {
        FMODUnity.RuntimeManager.PlayOneShot(_luckyManaEvent);
    }

    #endregion

    #region Tooltip Interface

    public void OnTooltipShow()
    {
        // The lucky rect is passed for both rect arguments.
        CombatManager.Instance.ProcessImmediateAction(new ShowTooltipImmediateAction
                                                        (TooltipType, 
                                                        TooltipInfoFromID, 
                                                        TooltipSlotID, 
                                                        _luckyRect,
                                                        _luckyRect));

    }

    public void OnTooltipHide()
    {
        CombatManager.Instance.ProcessImmediateAction(new HideTooltipImmediateAction());
    }

    #region PointerEvent Interfaces

    public void OnPointerEnter(PointerEventData eventData)
    {
        OnTooltipShow();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OnTooltipHide();
    }

    #endregion

    #endregion
}
