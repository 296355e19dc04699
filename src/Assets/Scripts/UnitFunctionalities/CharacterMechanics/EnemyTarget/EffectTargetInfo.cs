using UnityEngine;

/// <summary>
/// Stores specific information related to the targets of a given effect, and the effect that should be displayed for it at timing
/// </summary>
public class EffectTargetInfo
{
    /// <summary>
    /// Stored as passed, so later changes to that array show up here.
    /// </summary>
    public TargetSlotInfo[] targets;
    public Sprite effectSprite;

    public EffectTargetInfo(TargetSlotInfo[] targetSlots, Sprite sprite)
    {
        targets = targetSlots;
        effectSprite = sprite;
    }
}
