using UnityEngine;

/// <summary>
/// An empty SO which will be instantiated in the Window Targetting Subwindow to reference the targetting of a weapon or magic
/// </summary>
public abstract class BaseCombatTargettingSO : ScriptableObject
{
    public abstract bool AreTargetAllies { get; }
    public abstract bool AreTargetSlots { get; }

    /// <summary>
    /// SlotsCombat is passed in so targets can be read from the current slot layout around
    /// casterSlotID.
    /// </summary>
    public abstract TargetSlotInfo[] GetTargets(SlotsCombat slots, int casterSlotID, bool isCasterCharacter);
}
