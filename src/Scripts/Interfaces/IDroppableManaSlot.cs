/*
 * Drop counterpart of the draggable mana slot: the same mana getters and ID setter, but receiving
 * Unity drop events.
 */
using UnityEngine.EventSystems;

public interface IDroppableManaSlot : IDropHandler
{
    // Getters //

    ManaColorSO CurrentMana { get; }

    bool HasMana { get; }
    int ManaBarID { get; }
    int ManaBarSlotID { get; }

    /********/

    void SetManaSlotIDs(int manaBarID, int slotID);
}
