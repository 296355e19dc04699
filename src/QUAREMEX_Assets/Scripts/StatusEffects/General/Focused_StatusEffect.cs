/*
 * Positive status effect with no duration: it lasts until its effector is damaged, then removes
 * itself unless restrictors hold it. On OnWillApplyDamage it adds a FocusIntValueModifier to the
 * outgoing damage. When attached to or detached from a character, it queues a UI action that
 * switches that character's extra sprite between Focused and Unfocused. Stacking only adds
 * restrictors.
 */
using UnityEngine;

public class Focused_StatusEffect : IStatusEffect, ITriggerEffect<IStatusEffector>
{
    // private constants
    private const int _focusDirectDamage = 2;
    /// <summary>
    /// Passed as the modifier's first argument only when the opponent's health is bigger, otherwise
    /// 0 is passed. _focusDirectDamage is always the second argument.
    /// </summary>
    private const int _focusHighPercentage = 50;

    public int Restrictor { get; private set; }

    public bool CanBeRemoved => Restrictor <= 0;

    public bool IsPositive => true;

    /// <summary>
    /// Shows only the restrictor count, for example "(2)", because there is no duration to show.
    /// </summary>
    public string DisplayText
    {
        get
        {
            string text = "";

            if (Restrictor > 0)
            {
                text += "(" + Restrictor + ")";
            }

            return text;
        }
    }

    public StatusEffectType EffectType => StatusEffectType.Focused;

    public StatusEffectInfoSO EffectInfo { get; private set; }

    public Focused_StatusEffect(int restrictors = 0)
    {
        Restrictor = restrictors;
    }

    public void SetEffectInformation(StatusEffectInfoSO effectInfo)
    {
        EffectInfo = effectInfo;
    }

    /// <summary>
    /// Reads Restrictor through the interface, so any IStatusEffect is accepted here without a
    /// cast.
    /// </summary>
    public bool AddContent(IStatusEffect content)
    {
        Restrictor += content.Restrictor;

        return true;
    }

    /// <summary>
    /// There is no stack count, so extra amounts are refused and clearing returns 0.
    /// </summary>
    public bool TryAddContent(int amount) => false;
    public int JustRemoveAllContent() => 0;

    public void OnTriggerAttached(IStatusEffector caller)
    {
        CombatManager.Instance.AddObserver(OnStatusTriggered, TriggerCalls.OnWillApplyDamage.ToString(), caller);
        CombatManager.Instance.AddObserver(OnStatusFinished, TriggerCalls.OnDamaged.ToString(), caller);

        // Sprite actions are queued only for characters. Other effectors get just the observers.
        if (caller.IsStatusEffectorCharacter)
        {
            CombatManager.Instance.AddUIAction(new CharacterSetExtraSpriteUIAction(caller.StatusEffectorID, ExtraSpriteType.Focused));
        }
    }
    public void OnTriggerDettached(IStatusEffector caller)
    {
        CombatManager.Instance.RemoveObserver(OnStatusTriggered, TriggerCalls.OnWillApplyDamage.ToString(), caller);
        CombatManager.Instance.RemoveObserver(OnStatusFinished, TriggerCalls.OnDamaged.ToString(), caller);

        if (caller.IsStatusEffectorCharacter)
        {
            CombatManager.Instance.AddUIAction(new CharacterSetExtraSpriteUIAction(caller.StatusEffectorID, ExtraSpriteType.Unfocused));
        }
    }

    public void OnSubActionTrigger(object sender, object args, bool stateCheck)
    {
        
    }

    private void OnStatusTriggered(object sender, object args)
    {
        // args must be a DamageDealtValueChangeException. If opponentHealthIsBigger is true the
        // modifier gets (50, 2); if false it gets (0, 2).
        int additive = (args as DamageDealtValueChangeException).opponentHealthIsBigger ? _focusHighPercentage : 0;

        (args as DamageDealtValueChangeException).AddModifier(new FocusIntValueModifier(additive, _focusDirectDamage));
    }

    /// <summary>
    /// Runs on OnDamaged. With Restrictor 0 the effect is removed at the first hit. With Restrictor
    /// 1 it stays and reports 0 until DettachRestrictor brings the count to 0.
    /// </summary>
    private void OnStatusFinished(object sender, object args)
    {
        var effector = sender as IStatusEffector;

        if (!TryRemoveStatusEffect(effector))
        {
            effector.StatusEffectValuesChanged(EffectType, 0);
        }
    }

    public void DettachRestrictor(IStatusEffector effector)
    {
        Restrictor -= 1;

        if (!TryRemoveStatusEffect(effector))
        {
            effector.StatusEffectValuesChanged(EffectType, 0);
        }
    }

    /// <summary>
    /// Unlike the duration effects, only the restrictor count decides removal.
    /// </summary>
    public bool TryRemoveStatusEffect(IStatusEffector effector)
    {
        if (CanBeRemoved)
        {
            effector.RemoveStatusEffect(EffectType);
            return true;
        }

        return false;
    }
}
