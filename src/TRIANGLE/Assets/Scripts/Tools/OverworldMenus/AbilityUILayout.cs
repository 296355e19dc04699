/*
 * Shows one ability's icon and name in a slot and, on hover, posts notifications so an info panel
 * can show details. SetInformation fills and shows the slot with an ID that is sent when the
 * pointer enters. HideInformation sets the ID to -1 and hides the slot, which turns off the enter
 * notification. The notification names come from the two enum fields set in the inspector,
 * converted with ToString.
 */
using TMPro;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AbilityUILayout : MonoBehaviour, IExtraInfoTriggerable, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Ability Image")]
    [SerializeField] private Image _image;

    [Header("Ability Name")]
    [SerializeField] private TMP_Text _name;

    [Header("Extra Info Trigger Data")]
    [SerializeField] private OverworldExtraInfoType _showExtra;
    [SerializeField] private OverworldHideExtraInfoType _hideExtra;
    public int AbilityID { get; private set; }

    public OverworldExtraInfoType ShowExtraInfoType { get { return _showExtra; } }
    public OverworldHideExtraInfoType HideExtraInfoType { get { return _hideExtra; } }

    // ------------------------------ IMPLEMENTATION ------------------------------ 
    // MOUSE
    public void OnPointerEnter(PointerEventData eventData)
    {
        // -1 marks a hidden slot, so entering it posts nothing, while leaving it still posts the
        // hide notification.
        if (AbilityID == -1)
            return;

        IntegerReference abilityID = new IntegerReference(AbilityID);
        NtfUtils.notifications.PostNotification(ShowExtraInfoType.ToString(), this, abilityID);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        NtfUtils.notifications.PostNotification(HideExtraInfoType.ToString(), this);
    }

    // VISUAL
    public void SetInformation(int abilityID, Sprite abilityImage, string abilityName)
    {
        AbilityID = abilityID;

        _image.sprite = abilityImage;
        _name.text = abilityName;

        gameObject.SetActive(true);
    }

    public void HideInformation()
    {
        AbilityID = -1;
        gameObject.SetActive(false);
    }
}
