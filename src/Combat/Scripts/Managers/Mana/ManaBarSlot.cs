using UnityEngine;

/// <summary>
/// A single slot holding at most one mana color, where null means empty. It knows its bar and its
/// position so UI actions can address it.
/// </summary>
public class ManaBarSlot
{
    public const string DisconnectNotificationName = "ManaBarDisconnect";
    /// <summary>
    /// The color asset for the mana.
    /// </summary>
    public ManaColorSO ManaColor { get; private set; }
    /// <summary>
    /// Only null if consumed.
    /// </summary>
    public bool IsEmpty
    {
        get
        {
            // A Unity object that compares equal to null also counts as empty, not only a null
            // reference.
            return ManaColor == null || ManaColor.Equals(null);
        }
    }

    /// <summary>
    /// ID for the ManaBar type
    /// </summary>
    public ManaBarType ManaBarID { get; private set; }
    
    /// <summary>
    /// Slot index for each ManaBarSlot.
    /// </summary>
    public int SlotIndex { get; private set; }

    /// <summary>
    /// Creates the mana bar slot.
    /// </summary>
    /// <param name="manaBarIndex">The ManaBar type index.</param>
    /// <param name="slotIndex">The slot index for the ManaBarSlot.</param>
    public ManaBarSlot(ManaBarType manaBarIndex, int slotIndex)
    {
        ManaColor = null;
        ManaBarID = manaBarIndex;
        SlotIndex = slotIndex;
    }

    /// <summary>
    /// Sets the mana color.
    /// </summary>
    /// <param name="mana">The Color asset of the mana.</param>
    public void SetMana(ManaColorSO mana)
    {
        // Overwrites whatever is there without checking, and passing null empties the slot.
        ManaColor = mana;
    }

    /// <summary>
    /// Consumes the mana that is currently in the slot.
    /// </summary>
    /// <returns>The mana used.</returns>
    public ManaColorSO ConsumeMana()
    {
        // Returns the previous color, null if the slot was already empty, and always leaves the
        // slot empty.
        var temp = ManaColor;
        ManaColor = null;
        return temp;
    }
}
