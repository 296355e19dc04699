/*
 * A drop target for a mana cost slot, whose ID is set through SetCostSlotID.
 */
using UnityEngine.EventSystems;

public interface IDroppableManaCostSlot : IDropHandler
{
    // Getters //

    int ManaCostSlotID { get; }

    /********/

    void SetCostSlotID(int costSlotID);
}
