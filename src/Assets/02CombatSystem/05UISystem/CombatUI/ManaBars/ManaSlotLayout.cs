/*
 * One slot of a mana bar, drawn with two images. The frame image's enabled flag is IsSlotActive,
 * and its sprite shows selection. The mana image's enabled flag is DoesSlotHaveMana, and its
 * sprite shows the mana color or its used variant. The owning bar first calls SetManaSlotIDs and
 * then SetManaSlotSprites, which also registers the slot as a draggable layout. The frame is
 * highlighted while either mouse hover or hand selection is active. A right click sends
 * RightClickManaSlotImmediateAction with the draggable SlotID and LayoutType.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ManaSlotLayout : DraggableCombatLayout, IMouseSelectable
{
    [Header("Mana UI")]
    [SerializeField] private Image _manaSlotImage;
    [SerializeField] private Image _manaImage;
    [Header("Data")]
    [SerializeField] private float _grabTransparency = 0.5f;

    #region Getters & Setters
    public bool IsSlotActive
    {
        get => _manaSlotImage.enabled;
    }

    public bool DoesSlotHaveMana
    {
        get => _manaImage.enabled;
    }

    public ManaBarType ManaBarType { get; private set; }
    public int ManaBarSlotID { get; private set; }
    public ManaColorSO CurrentMana { get; private set; }
    public Vector3 SlotPosition => transform.position;

    public Sprite SelectedSprite { get; private set; }
    public Sprite DeselectedSprite { get; private set; }
    public bool MouseSelected { get; private set; }
    public bool HandSelected { get; private set; }
    #endregion

    #region Base Draggable Getters
    public override Image SlotImage => _manaImage;
    #endregion

    #region External Methods
    /// <summary>
    /// Yellow and Cost bars get their own layout types, and any other bar type maps to MainSlot.
    /// </summary>
    public void SetManaSlotIDs(ManaBarType manaBarType, int manaBarSlotID)
    {
        this.ManaBarType = manaBarType;
        ManaBarSlotID = manaBarSlotID;
        
        DraggableCombatLayoutType layoutType = DraggableCombatLayoutType.MainSlot;
        if (manaBarType == ManaBarType.Yellow)
        {
            layoutType = DraggableCombatLayoutType.YellowSlot;
        } else if (manaBarType == ManaBarType.Cost)
        {
            layoutType = DraggableCombatLayoutType.CostSlot;
        }

        InitializeLayout(manaBarSlotID, layoutType);
    }

    public void SetManaSlotSprites(Sprite selectedSprite, Sprite deselectedSprite)
    {
        SelectedSprite = selectedSprite;
        DeselectedSprite = deselectedSprite;

        // Applies the current selection flags right away, so the frame shows a sprite from the
        // start.
        UpdateSlotSelection();
    }

    public void SetSlotActivity(bool active)
    {
        _manaSlotImage.enabled = active;
    }

    public void SetManaActivity(bool enabled)
    {
        _manaImage.enabled = enabled;
    }

    /// <summary>
    /// mana must not be null here, because its sprite is read without a null check.
    /// </summary>
    public void SetMana(ManaColorSO mana)
    {
        CurrentMana = mana;
        _manaImage.sprite = CurrentMana.manaSprite;
    }

    public void SetManaUsability(bool used)
    {
        // used switches to manaUsedSprite. With no CurrentMana, the ?. operators leave the image
        // sprite null.
        _manaImage.sprite = used ? CurrentMana?.manaUsedSprite : CurrentMana?.manaSprite;
    }

    public void SetManaGrab(bool grabbed)
    {
        // Grabbed manas are semi-transparent
        Color currentColor = _manaImage.color;
        currentColor.a = grabbed ? _grabTransparency : 1.0f;
        _manaImage.color = currentColor;
    }
    #endregion

    #region Hand Methods
    public void HandSelectSlot()
    {
        HandSelected = true;
        UpdateSlotSelection();
    }

    public void HandDeselectSlot()
    {
        HandSelected = false;
        UpdateSlotSelection();
    }
    #endregion

    #region Private and Interface Methods
    /// <summary>
    /// The frame shows SelectedSprite while either source of selection is on, so clearing one keeps
    /// the highlight if the other is still set.
    /// </summary>
    private void UpdateSlotSelection()
    {
        _manaSlotImage.sprite = MouseSelected || HandSelected ? SelectedSprite : DeselectedSprite;
    }

    /// <summary>
    /// Clears hover without a pointer exit event, and leaves HandSelected untouched.
    /// </summary>
    public void ResetMouseSelection()
    {
        MouseSelected = false;
        UpdateSlotSelection();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        MouseSelected = true;
        UpdateSlotSelection();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        MouseSelected = false;
        UpdateSlotSelection();
    }

    public void OnSlotRightClicked()
    {
        CombatManager.Instance.ProcessImmediateAction(new RightClickManaSlotImmediateAction(SlotID, LayoutType));
    }

    /// <summary>
    /// Only the right button is handled here, and other clicks do nothing in this method.
    /// </summary>
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            OnSlotRightClicked();
        }
    }
    #endregion
}
