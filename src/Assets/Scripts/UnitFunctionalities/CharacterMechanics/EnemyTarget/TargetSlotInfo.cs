using UnityEngine;

/// <summary>
/// Stores information related to a target slot that will be sent to the UI
/// </summary>
public class TargetSlotInfo
{
    /// <summary>
    /// The slot ID for the target slot
    /// </summary>
    public int SlotID { get; private set; }

    /// <summary>
    /// Whether or not the target is on the character side, or enemy side
    /// </summary>
    public bool IsTargetCharacterSlot { get; private set; }

    /// <summary>
    /// The unit occupying said slot
    /// </summary>
    public IUnit Unit { get; private set; }

    /// <summary>
    /// The Equals(null) test also treats a destroyed Unity object still referenced through IUnit as
    /// no unit.
    /// </summary>
    public bool HasUnit => (Unit != null && !Unit.Equals(null));

    /// <summary>
    /// Constructor for the target slot information structure
    /// </summary>
    /// <param name="slotID">The slot_ID of the targetted slot</param>
    /// <param name="isCharacter">True if the target is on the Character side, False otherwise</param>
    public TargetSlotInfo(int slotID, bool isCharacter)
    {
        // Unit starts null, so HasUnit is false until SetUnit is called.
        SlotID = slotID;
        IsTargetCharacterSlot = isCharacter;
    }

    /// <summary>
    /// Sets the unit of this slot instance
    /// </summary>
    /// <param name="unit">The unit to set to</param>
    public void SetUnit(IUnit unit)
    {
        Unit = unit;
    }
}
