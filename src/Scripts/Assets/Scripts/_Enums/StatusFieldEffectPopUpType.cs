public enum StatusFieldEffectPopUpType
{
    Number, Sign, Removed,
    AllStatusRemoved, AllPositiveStatus, AllNegativeStatus,
    AllPositiveField, AllNegativeField
}
