/// <summary>
/// Holder of a single wearable that can be consumed, replaced, and checked for whether it may
/// trigger.
/// </summary>
public interface IWearableEffector : IEffectorChecks
{
    BaseWearableSO HeldItem { get; }

    bool CanWearableTrigger { get; }
    bool IsWearableConsumed { get; }
    void ConsumeWearable();
    bool TrySetUpNewItem(BaseWearableSO wearable);
}
