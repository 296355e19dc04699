/*
 * Maps mana bar slot indices to slot visuals. InitializaData wraps each GrabbableItemSlotUI's
 * object in an OldManaBarSlotUI and gives the slot its bar ID and index, and it must run before
 * the OnSlot methods, which index Slots directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class ManaBarUI : MonoBehaviour
{
    [Header("UI Locations")]
    public GrabbableItemSlotUI[] manaBarSlots;

    private OldManaBarSlotUI[] Slots { get; set; }


    public void InitializaData(int manaBarID)
    {
        Slots = new OldManaBarSlotUI[manaBarSlots.Length];
        for (int i = 0; i < Slots.Length; i++)
        {
            Slots[i] = new OldManaBarSlotUI(manaBarSlots[i].gameObject);
        }

        for (int i = 0; i < manaBarSlots.Length; i++)
        {
            manaBarSlots[i].Initialization(manaBarID, i);
        }
    }

    // Manage mana slot UI

    public void OnSlotAdd(int slot, ManaColorSO mana)
    {
        Slots[slot].IsEnabled(true);
        Slots[slot].SetItem(mana.manaSprite);
    }

    public void OnSlotRemove(int slot)
    {
        // Only hides the image; the sprite stays until the next add replaces it.
        Slots[slot].IsEnabled(false);
    }

    public void OnSlotUse(int slot, bool inUse)
    {
        Slots[slot].IsUsed(inUse);
    }
}
