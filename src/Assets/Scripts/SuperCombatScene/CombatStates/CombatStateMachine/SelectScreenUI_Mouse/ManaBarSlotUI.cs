/*
 * Drives one slot of a mana bar in the combat UI: the frame image and the mana icon. Selection
 * swaps the frame sprite and reports the slot to the combat manager by bar and slot ID. The IDs,
 * frame sprites and mana that selection and usability read come from SetManaSlotIDs,
 * SetManaSlotSprites and SetMana. The drag and drop handlers are empty.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ManaBarSlotUI : MonoBehaviour, IPointerSelectable, IDraggableManaSlot, IBeginDragHandler, IEndDragHandler, IDragHandler, IDroppableManaSlot, IDropHandler
{
    [Header("Selection")]
    [SerializeField]
    private Selectable _selectable;
    public Selectable SlotSelectable
    {
        get
        {
            return _selectable;
        }
    }

    /* Mana Values */
    public ManaColorSO CurrentMana { get; private set; }
    /// <summary>
    /// Whether the slot has mana depends only on the icon's enabled flag, which SetManaActivity
    /// sets. CurrentMana is not checked.
    /// </summary>
    public bool HasMana => manaImage.enabled;
    public int ManaBarID { get; private set; }
    public int ManaBarSlotID { get; private set; }
    [Header("Mana UI")]
    [SerializeField]
    private Image manaSlotImage;
    [SerializeField]
    private Image manaImage;

    public Sprite SelectedSprite { get; private set; }
    public Sprite DeselectedSprite { get; private set; }

    public Vector3 Position
    {
        get
        {
            return this.transform.position;
        }
    }

    public void SetManaSlotIDs(int manaBarID, int manaBarSlotID)
    {
        ManaBarID = manaBarID;
        ManaBarSlotID = manaBarSlotID;
    }

    public void SetManaSlotSprites(Sprite selectedSprite, Sprite deselectedSprite)
    {
        SelectedSprite = selectedSprite;
        DeselectedSprite = deselectedSprite;
    }

    public void SelectManaSlot()
    {
        // Selecting the Selectable leads to OnSelect, which reports the selection.
        _selectable.Select();
    }

    public void OnSelect()
    {
        manaSlotImage.sprite = SelectedSprite;
        // The action carries the stored IDs, so SetManaSlotIDs must run before the first selection
        // or both IDs read as 0.
        CombatManager.Instance.ProcessImmediateAction(new OnManaBarItemSelectedAction(ManaBarID, ManaBarSlotID));
    }

    public void OnDeselect()
    {
        manaSlotImage.sprite = DeselectedSprite;
    }

    public void SetManaActivity(bool enabled)
    {
        manaImage.enabled = enabled;
    }

    public void SetManaUsability(bool used)
    {
        // Reads CurrentMana, so SetMana must have assigned a mana color first.
        manaImage.sprite = used ? CurrentMana.manaUsedSprite : CurrentMana.manaSprite;
    }

    public void SetManaGrab(bool grabbed)
    {
        Color c = manaImage.color;
        // A grabbed icon is drawn at half opacity and returns to full opacity on release. Only the
        // alpha changes; the colour channels are kept.
        c.a = grabbed ? 0.5f : 1f;
        manaImage.color = c;
    }

    public void SetMana(ManaColorSO mana)
    {
        CurrentMana = mana;
        manaImage.sprite = CurrentMana.manaSprite;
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

    public void OnDrop(PointerEventData eventData)
    {
    }
}
