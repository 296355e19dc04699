/*
 * Owner of slot status effects: it applies them with an amount, removes them or detaches
 * restrictors by type, and reports value changes.
 */
using System.Collections.Generic;
using UnityEngine;

public interface ISlotStatusEffector
{    
    List<ISlotStatusEffect> StatusEffects { get; }
    bool ApplySlotStatusEffect(ISlotStatusEffect statusEffect, int amount);
    bool RemoveSlotStatusEffect(SlotStatusEffectType type);
    bool DettachSlotStatusRestrictor(SlotStatusEffectType type);

    /// <summary>
    /// A caller that omits justWaitForPopUpTime passes false.
    /// </summary>
    void SlotStatusEffectValuesChanged(SlotStatusEffectType type, bool useSpecialSound, int amount, bool justWaitForPopUpTime = false);
}
