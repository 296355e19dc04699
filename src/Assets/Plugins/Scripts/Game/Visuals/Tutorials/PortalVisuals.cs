/*
 * A zone-change portal button. Callers set whether it is interactable, its sprite and its active
 * state. Hovering an interactable portal plays a sound and scales it up. A click posts the
 * change-zone notification with no payload.
 */
using DG.Tweening;
using FMODUnity;
using Tools;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class PortalVisuals : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Data")]
    [SerializeField]
    private Button _holderButton = default;
    [SerializeField]
    private Transform _scaleHolder = default;
    [SerializeField]
    private Image _portalImage = default;

    [Header("Sound Data")]
    [SerializeField, EventRef]
    private string _hoverSound = string.Empty;

    [Header("Scale Tween Data")]
    [SerializeField]
    private float _scaleUp = 1.2f;
    [SerializeField]
    private float _scaleDown = 1.0f;
    [SerializeField]
    private float _scaleTime = 0.2f;

    private bool IsHovering { get; set; }

    /// <summary>
    /// This only changes the button. A hover already in progress keeps its scale until the pointer
    /// exits.
    /// </summary>
    public void SetInteraction(bool active)
    {
        _holderButton.interactable = active;
    }
    public void SetInformation(Sprite sprite)
    {
        _portalImage.sprite = sprite;
    }
    public void SetActivation(bool enabled)
    {
        gameObject.SetActive(enabled);
    }
    public void OnPortalClicked()
    {
        NtfUtils.notifications.PostNotification(Utils.changeZoneNtf);
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Hover only reacts while the button is interactable.
        if (_holderButton.interactable == false)
            return;

        IsHovering = true;

        RuntimeManager.PlayOneShot(_hoverSound);
        _scaleHolder.DOScale(Vector3.one * _scaleUp, _scaleTime);
    }
    public void OnPointerExit(PointerEventData eventData)
    {
        // Exit is gated on IsHovering rather than interactability, so a portal disabled mid-hover
        // still scales back down.
        if (IsHovering == false)
            return;

        IsHovering = false;

        _scaleHolder.DOScale(Vector3.one * _scaleDown, _scaleTime);
    }
}
