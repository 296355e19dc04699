/*
 * Exposes a mana color plus bar and slot indices, and lets callers connect to a slot number or
 * disconnect.
 */
using UnityEngine;

public interface ICostManaBarSlotConnection
{
    ManaColorSO ManaColor { get; }
    int ManaBarIndex { get; }
    int SlotIndex { get; }

    // Connection //

    void ConnectCostSlot(int slot);
    void DisconnectCostSlot();
}
