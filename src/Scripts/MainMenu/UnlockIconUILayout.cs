using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// UI Icon layout for unlocks
/// </summary>
public class UnlockIconUILayout : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Image _image;
    [SerializeField] private GameObject _holder;

    private IUnlockCalls _calls;
    /// <summary>
    /// Both IDs stay -1 and _calls stays null until SetInformation, so pointer events before then
    /// are ignored.
    /// </summary>
    private int _listID = -1;
    private int _id = -1;

    /// <summary>
    /// Sets the information of the unlock icon.
    /// If the item is unlocked, then shows its information. It's a good idea to not use sprite
    /// references unloaded since they have first to go from Addressable.
    /// </summary>
    /// <param name="calls">Calls made back to the UI Handler</param>
    /// <param name="listID">List ID</param>
    /// <param name="id">ID of the icon</param>
    /// <param name="sprite">Sprite to show</param>
    public void SetInformation(IUnlockCalls calls, int listID, int id, Sprite sprite)
    {
        _calls = calls;
        _listID = listID;
        _id = id;
        _image.sprite = sprite;
        // Hide only toggles _holder. The stored IDs and callbacks are kept until the next
        // SetInformation.
        _holder.SetActive(true);
    }

    /// <summary>
    /// Hides the icon information
    /// </summary>
    public void Hide()
    {
        _holder.SetActive(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // The list and icon IDs are sent back so a single handler can serve every icon in every
        // list.
        _calls?.OnIconEnter(_listID, _id);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        _calls?.OnIconExit();
    }
}
