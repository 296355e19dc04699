/// <summary>
/// Pop-up variants for status and field changes: numbers, signs, removals, bulk changes, positive
/// and negative values, buff and debuff timing, and swaps.
/// </summary>
public enum StatusFieldEffectPopUpType
{
    Number, Sign, Removed,
    AllStatusRemoved, AllPositiveStatus, AllNegativeStatus,
    AllPositiveField, AllNegativeField,
    Positive, Negative, PositiveValue, NegativeValue,
    BuffTime, DebuffTime, SwapPositivesUp, SwapPositivesDown
}
