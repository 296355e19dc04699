/*
 * Passive ability icon that posts its PassiveID as an IntegerReference when hovered and a hide
 * notification when the pointer leaves; the exchange handler uses that number to index the shown
 * character's passives. SetInformation stores the ID and activates the object, and HideInformation
 * deactivates it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PassiveUILayout : MonoBehaviour, IExtraInfoTriggerable
{
    [Header("Passive Image")]
    [SerializeField] private Image _image;

    [Header("Extra Info Trigger Data")]
    [SerializeField] private OverworldExtraInfoType _showExtra;
    [SerializeField] private OverworldHideExtraInfoType _hideExtra;

    public int PassiveID { get; private set; }
    public OverworldExtraInfoType ShowExtraInfoType => _showExtra;
    public OverworldHideExtraInfoType HideExtraInfoType => _hideExtra;

    public void OnPointerEnter(PointerEventData eventData)
    {
        // A PassiveID of -1 suppresses the show notification; until SetInformation runs, the ID is
        // 0.
        if (PassiveID == -1) return;

        IntegerReference passiveID = new IntegerReference(PassiveID);
        Tools.NtfUtils.notifications.PostNotification(ShowExtraInfoType.ToString(), this, passiveID);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Tools.NtfUtils.notifications.PostNotification(HideExtraInfoType.ToString(), this);
    }

    public void SetInformation(int passiveID, Sprite passiveImage, string passiveName)
    {
        PassiveID = passiveID;
        _image.sprite = passiveImage;

        gameObject.SetActive(true);
    }

    public void HideInformation()
    {
        gameObject.SetActive(false);
    }
}
