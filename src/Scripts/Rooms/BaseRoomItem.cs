// A clickable thing in an overworld room (enemies, portals, bonfire, chests...): it can be locked while the party
// moves, disabled once used (and enabled again if the action is refused), hidden, and shown only when the game's
// saved state allows it (SetSpecialBehaviour).
using FMODUnity;
using UnityEngine;
using UnityEngine.EventSystems;

public class BaseRoomItem : MonoBehaviour, IMouseHoverable, IPointerClickHandler
{
    [Header("Item Data")]
    [SerializeField] private bool _isExtraItem = false;
    [SerializeField] private bool _disableOnClick = false;

    [Header("Visuals")]
    [SerializeField] private GameObject _visualsHolder;
    [SerializeField] private GameObject _hoverHighlight;

    [Header("Special Behaviour")]
    [Tooltip("Game bool variable that must be true for the item to show. Empty means always shown.")]
    [SerializeField] private string _requiredBoolVariable = "";

    [Header("Sounds")]
    [EventRef]
    [SerializeField] private string _clickEvent = "";
    [EventRef]
    [SerializeField] private string _hoverEvent = "";

    private bool _isLocked;
    private bool _isDisabled;

    public bool IsExtraItem => _isExtraItem;
    public bool IsHovering { get; private set; }

    private bool CanBeClicked => !_isLocked && !_isDisabled && gameObject.activeInHierarchy;

    #region Item State
    public void LockItem()
    {
        _isLocked = true;
        OnEndHovering();
    }

    public void UnlockItem()
    {
        _isLocked = false;
    }

    public void DisableItem()
    {
        _isDisabled = true;
        OnEndHovering();
    }

    public void EnableItem()
    {
        _isDisabled = false;
    }

    public void HideItem()
    {
        OnEndHovering();
        if (_visualsHolder != null) _visualsHolder.SetActive(false);
        else gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the item only if the game's saved state meets its requirement
    /// </summary>
    public virtual void SetSpecialBehaviour(IGameCheckData gameData)
    {
        if (_requiredBoolVariable == "") return;

        bool meetsRequirement = gameData != null && gameData.GetBoolData(_requiredBoolVariable);
        if (!meetsRequirement)
        {
            DisableItem();
            HideItem();
        }
    }
    #endregion

    #region Pointer Events
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!CanBeClicked) return;

        if (_disableOnClick) DisableItem();
        if (_clickEvent != "") RuntimeManager.PlayOneShot(_clickEvent);

        OnItemClicked();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!CanBeClicked) return;

        IsHovering = true;
        OnHovering();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        OnEndHovering();
    }

    public void OnHovering()
    {
        if (_hoverHighlight != null) _hoverHighlight.SetActive(true);
        if (_hoverEvent != "") RuntimeManager.PlayOneShot(_hoverEvent);
    }

    public void OnEndHovering()
    {
        IsHovering = false;
        if (_hoverHighlight != null) _hoverHighlight.SetActive(false);
    }

    /// <summary>
    /// What the item does once clicked
    /// </summary>
    protected virtual void OnItemClicked() { }
    #endregion
}
