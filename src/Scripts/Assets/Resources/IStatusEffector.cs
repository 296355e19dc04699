/*
 * Unit side of status effects: an id, a character flag and the effect list, with calls to apply,
 * remove, detach restrictors and report changes.
 */
using System.Collections.Generic;
using UnityEngine;

public interface IStatusEffector
{
    int StatusEffectorID { get; }
    bool IsStatusEffectorCharacter { get; }

    List<IStatusEffect> StatusEffects { get; }
    bool ApplyStatusEffect(IStatusEffect statusEffect, int amount);
    bool RemoveStatusEffect(StatusEffectType type);
    bool RemoveAllStatusEffects(bool showInfo);
    bool DettachStatusRestrictor(StatusEffectType type);
    void StatusEffectValuesChanged(StatusEffectType effectType, int amount);

    /// <summary>
    /// Paired with ReconnectAllStatusEffects below.
    /// </summary>
    void DisconnectAllStatusEffects();
    void ReconnectAllStatusEffects();
}
