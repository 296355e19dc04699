/*
 * A mana slot that gets Unity's begin-drag, drag and end-drag events and takes a bar ID and slot
 * ID through SetManaSlotIDs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface IDraggableManaSlot : IBeginDragHandler, IEndDragHandler, IDragHandler
{
    // Getters //

    ManaColorSO CurrentMana { get; }

    bool HasMana { get; }
    int ManaBarID { get; }
    int ManaBarSlotID { get; }

    /********/

    void SetManaSlotIDs(int manaBarID, int slotID);
}
