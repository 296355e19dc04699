/*
 * Drives one mana cost slot of an ability in the combat UI. The frame shows the required mana
 * color, and the filled image shows mana placed in the slot together with the bar and slot it came
 * from. EnableCostSlot and FillManacost set this state; DisableCostSlot hides the frame, hides the
 * fill and resets the source IDs to -1. Selection swaps the frame sprite and reports the cost slot
 * ID to the combat manager. The drag and drop handlers are empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ManaCostSlotUI : MonoBehaviour, IPointerSelectable, IDroppableManaCostSlot, IDropHandler, IDraggableManaSlot, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    [Header("Selection")]
    [SerializeField]
    private Selectable _selectable;

    /* Mana Cost Data */
    public ManaColorSO CurrentMana { get; private set; }
    public ManaColorSO CostSlot { get; private set; }
    /* Mana Slot Data*/
    public bool HasMana => _manaFilledImage.enabled;
    public int ManaBarID { get; private set; }
    public int ManaBarSlotID { get; private set; }
    public int ManaCostSlotID { get; private set; }

    [Header("Mana UI")]
    [SerializeField]
    private Image _manaCostSlotImage;
    [SerializeField]
    private Image _manaFilledImage;

    public void SetCostSlotID(int costSlotID)
    {
        ManaCostSlotID = costSlotID;
    }

    public void SetManaSlotIDs(int manaBarID, int manaBarSlotID)
    {
        ManaBarID = manaBarID;
        ManaBarSlotID = manaBarSlotID;
    }

    public void SelectCost()
    {
        _selectable.Select();
    }

    public void OnSelect()
    {
        // The null-conditional means a slot that was never enabled gets no sprite instead of
        // failing.
        _manaCostSlotImage.sprite = CostSlot?.manaCostSelectedSprite;
        // The first argument is always false here; only the cost slot ID varies.
        CombatManager.Instance.ProcessImmediateAction(new OnManaCostItemSelectedAction(false, ManaCostSlotID));
    }

    public void OnDeselect()
    {
        _manaCostSlotImage.sprite = CostSlot?.manaCostSprite;
    }

    public void EnableCostSlot(ManaColorSO cost, FilledManaCost filled)
    {
        CostSlot = cost;
        _manaCostSlotImage.sprite = CostSlot.manaCostSprite;
        // Passing null here shows an empty cost slot.
        FillManacost(filled);
        _manaCostSlotImage.gameObject.SetActive(true);
    }

    public void DisableCostSlot()
    {
        _manaCostSlotImage.gameObject.SetActive(false);
        _manaFilledImage.enabled = false;
        SetManaGrab(false);
        // -1 for both IDs means the slot holds no mana from any bar.
        SetManaSlotIDs(-1, -1);
    }

    public void FillManacost(FilledManaCost filledCost)
    {
        if (filledCost != null)
        {
            CurrentMana = filledCost.Mana;
            _manaFilledImage.sprite = CurrentMana.manaSprite;
            _manaFilledImage.enabled = true;
            // The bar index is cast to int so it matches the int IDs used by the mana bar slots.
            SetManaSlotIDs((int)filledCost.ManaBarIndex, filledCost.ManaSlotIndex);
        }
        else
        {
            _manaFilledImage.enabled = false;
            SetManaSlotIDs(-1, -1);
        }
        // Every fill or clear resets the grab fade, so a refilled slot is drawn at full opacity.
        SetManaGrab(false);
    }

    public void SetManaGrab(bool grabbed)
    {
        Color c = _manaFilledImage.color;
        c.a = grabbed ? 0.5f : 1f;
        _manaFilledImage.color = c;
    }

    public void OnDrop(PointerEventData eventData)
    {
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    public void OnDrag(PointerEventData eventData)
    {
    }
}
