/*
 * Effect that sits on a field slot: it attaches to units through ITriggerEffect<IUnit> and to its
 * owning ISlotStatusEffector, stacks content, and can copy itself onto another slot through
 * DeepCopy.
 */
using UnityEngine;

public interface ISlotStatusEffect : ITriggerEffect<IUnit>
{
    ISlotStatusEffector Effector { get; }
    SlotStatusEffectInfoSO EffectInfo { get; }

    SlotStatusEffectType EffectType { get; }

    bool AddContent(ISlotStatusEffect content);
    bool TryAddContent(int amount);
    int JustRemoveAllContent();

    void OnEffectorTriggerAttached(ISlotStatusEffector caller);
    void OnEffectorTriggerDettached();

    int Restrictor { get; }
    bool CanBeRemoved { get; }
    bool IsPositive { get; }
    string DisplayText { get; }

    int SlotID { get; }
    /// <summary>
    /// Unlike IStatusEffect, detaching the restrictor and removal take no effector argument; the
    /// effect holds its own Effector and SlotID.
    /// </summary>
    void DettachRestrictor();

    bool TryRemoveSlotStatusEffect();
    void SetEffectInformation(SlotStatusEffectInfoSO effectInfo);

    ISlotStatusEffect DeepCopy(int newSlotID);

    void OnSubActionTrigger(object sender, object args);
}
