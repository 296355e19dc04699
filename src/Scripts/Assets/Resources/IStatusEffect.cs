/*
 * Status effect on a unit, attached through ITriggerEffect<IStatusEffector>, with stacking
 * content, a restrictor, removal rules and display text.
 */
using UnityEngine;

public interface IStatusEffect : ITriggerEffect<IStatusEffector>
{
    StatusEffectInfoSO EffectInfo { get; }
    
    StatusEffectType EffectType { get; }

    bool AddContent(IStatusEffect content);
    bool TryAddContent(int amount);
    int JustRemoveAllContent();

    int Restrictor { get; }
    bool CanBeRemoved { get; }
    bool IsPositive { get; }
    string DisplayText { get; }

    /// <summary>
    /// Detaching the restrictor and removal receive the effector explicitly, unlike the slot
    /// variant.
    /// </summary>
    void DettachRestrictor(IStatusEffector effector);
    bool TryRemoveStatusEffect(IStatusEffector effector);

    void SetEffectInformation(StatusEffectInfoSO effectInfo);

    /// <summary>
    /// Adds a stateCheck flag that ISlotStatusEffect.OnSubActionTrigger lacks.
    /// </summary>
    void OnSubActionTrigger(object sender, object args, bool stateCheck);
}
