/*
 * Non-draggable item icon whose show and hide notification types are set in the inspector. It
 * posts on pointer enter and exit with no index payload, so listeners only get the sender.
 * SetInformation and HideInformation toggle just the image, while Enable and Disable toggle the
 * whole object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ItemUILayout : MonoBehaviour, IExtraInfoTriggerable
{
    [Header("Item Image")]
    [SerializeField] private Image _image;

    [Header("Extra Info Trigger Data")]
    [SerializeField] private OverworldExtraInfoType _showExtra;
    [SerializeField] private OverworldHideExtraInfoType _hideExtra;

    public OverworldExtraInfoType ShowExtraInfoType => _showExtra;
    public OverworldHideExtraInfoType HideExtraInfoType => _hideExtra;

    public void OnPointerEnter(PointerEventData eventData)
    {
        Tools.NtfUtils.notifications.PostNotification(ShowExtraInfoType.ToString(), this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Tools.NtfUtils.notifications.PostNotification(HideExtraInfoType.ToString(), this);
    }

    public void SetInformation(Sprite itemImage)
    {
        _image.sprite = itemImage;
        _image.gameObject.SetActive(true);
    }

    public void HideInformation()
    {
        _image.gameObject.SetActive(false);
    }

    public void EnableLayout()
    {
        gameObject.SetActive(true);
    }

    public void DisableLayout()
    {
        gameObject.SetActive(false);
    }
}
