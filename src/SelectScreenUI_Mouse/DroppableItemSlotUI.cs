/*
 * Stores a character and mana slot index pair for a drop target whose OnDrop handler is empty. For
 * depth navigation it has no inner selectable and returns its outer selectable only when that
 * control can be used.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DroppableItemSlotUI : MonoBehaviour, IDropHandler, IDepthUISelector
{
    [SerializeField]
    private Selectable _outerSelectable;

    private int _characterSlotID, _manaSlotID;

    public void Initialization(int characterSlotID, int manaSlotID)
    {
        _characterSlotID = characterSlotID;
        _manaSlotID = manaSlotID;
    }

    public void OnDrop(PointerEventData eventData)
    {
    }

    public Selectable InnerSelectable
    {
        get => null;
    }

    public Selectable OuterSelectable
    {
        get
        {
            // Returns the outer selectable only if it is assigned, interactable and active in the
            // hierarchy. Otherwise it returns null, so cancel navigation never moves to a hidden
            // or disabled control.
            if (_outerSelectable != null && _outerSelectable.IsInteractable() && _outerSelectable.gameObject.activeInHierarchy)
            {
                return _outerSelectable;
            }
            else
            {
                return null;
            }
        }
    }
}
