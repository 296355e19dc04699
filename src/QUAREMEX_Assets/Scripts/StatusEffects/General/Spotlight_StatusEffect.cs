/*
 * Positive status effect that adds a multiplier to direct damage its holder receives and to damage
 * it deals, each with a special sound. Attaching first posts OnApplySpotlight; any Spotlight
 * already subscribed to that notification removes itself from the effector it stored. The new
 * instance subscribes only after that post. When the holder dies with a known killer, a
 * TransferSpotlightAction is queued with the killer's ID and whether the killer is a character.
 * The effect neither stacks nor counts down.
 */
using UnityEngine;

public class Spotlight_StatusEffect : IStatusEffect, ITriggerEffect<IStatusEffector>
{
    // constants
    private const int _spotLightMultiplier = 2;
    /// <summary>
    /// Wait value passed to PlayStatusEffectSoundAndWaitUIAction after each spotlight sound.
    /// </summary>
    private const float _postSoundDelay = 0.4f;
    private const bool _onlyDirectDamage = true;

    /// <summary>
    /// Stored in OnTriggerAttached because OnSpotlightTriggered removes the effect from this
    /// effector, not from the notification's sender.
    /// </summary>
    private IStatusEffector Effector { get; set; }

    public int Restrictor
    {
        get;
        private set;
    }

    public bool CanBeRemoved => true;

    public bool IsPositive => true;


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

    public StatusEffectType EffectType => StatusEffectType.Spotlight;

    public StatusEffectInfoSO EffectInfo { get; private set; }

    public void SetEffectInformation(StatusEffectInfoSO effectInfo)
    {
        EffectInfo = effectInfo;
    }

    /// <summary>
    /// Spotlight has no count to merge, add to or clear, so these return false or 0.
    /// </summary>
    public bool AddContent(IStatusEffect content) => false;
    public bool TryAddContent(int amount) => false;
    public int JustRemoveAllContent() => 0;

    public void OnTriggerAttached(IStatusEffector caller)
    {
        Effector = caller;

        // Posted before this instance adds its own OnApplySpotlight observer, so this instance's
        // handler is not registered when the notification is posted.
        CombatManager.Instance.PostNotification(TriggerCalls.OnApplySpotlight.ToString(), null);

        CombatManager.Instance.AddObserver(OnBeingDamagedTriggered, TriggerCalls.OnBeingDamaged.ToString(), caller);
        CombatManager.Instance.AddObserver(OnWillDamageTriggered, TriggerCalls.OnWillApplyDamage.ToString(), caller);
        // Registered with null instead of caller, matching the null used when posting and when
        // removing the observer.
        CombatManager.Instance.AddObserver(OnSpotlightTriggered, TriggerCalls.OnApplySpotlight.ToString(), null);
        CombatManager.Instance.AddObserver(OnDeathTriggered, TriggerCalls.OnDeath.ToString(), caller);
    }
    public void OnTriggerDettached(IStatusEffector caller)
    {
        CombatManager.Instance.RemoveObserver(OnBeingDamagedTriggered, TriggerCalls.OnBeingDamaged.ToString(), caller);
        CombatManager.Instance.RemoveObserver(OnWillDamageTriggered, TriggerCalls.OnWillApplyDamage.ToString(), caller);
        CombatManager.Instance.RemoveObserver(OnSpotlightTriggered, TriggerCalls.OnApplySpotlight.ToString(), null);
        CombatManager.Instance.RemoveObserver(OnDeathTriggered, TriggerCalls.OnDeath.ToString(), caller);
    }

    public void OnSubActionTrigger(object sender, object args, bool stateCheck)
    {

    }

    /// <summary>
    /// Indirect hits skip both the multiplier and the sound. Direct hits get a
    /// MultiplyIntValueModifier with _spotLightMultiplier, followed by the first special sound.
    /// </summary>
    private void OnBeingDamagedTriggered(object sender, object args)
    {
        // ignore indirect damage
        if(!(args as DamageReceivedValueChangeException).directDamage)
        {
            return;
        }

        (args as DamageReceivedValueChangeException).AddModifier(new MultiplyIntValueModifier(_spotLightMultiplier));

        // Falls back to an empty event name when EffectInfo was never set, instead of reading
        // through a null reference.
        var soundEvent = EffectInfo != null ? EffectInfo.SpecialSoundEvent01 : "";

        CombatManager.Instance.AddUIAction(new PlayStatusEffectSoundAndWaitUIAction(soundEvent, _postSoundDelay));
    }

    /// <summary>
    /// Outgoing damage gets the same modifier with no direct-damage filter and uses the second
    /// special sound.
    /// </summary>
    private void OnWillDamageTriggered(object sender, object args)
    {
        (args as DamageDealtValueChangeException).AddModifier(new MultiplyIntValueModifier(_spotLightMultiplier));

        var soundEvent = EffectInfo != null ? EffectInfo.SpecialSoundEvent02 : "";

        CombatManager.Instance.AddUIAction(new PlayStatusEffectSoundAndWaitUIAction(soundEvent, _postSoundDelay));
    }

    private void OnSpotlightTriggered(object sender, object args)
    {
        Effector.RemoveStatusEffect(EffectType);
    }

    /// <summary>
    /// Any args that is not a DeathReference with a killer, including null, leaves the spotlight
    /// untransferred.
    /// </summary>
    private void OnDeathTriggered(object sender, object args)
    {
        if (args is DeathReference deathReference && deathReference.HasKiller)
        {
            CombatManager.Instance.AddSubAction(new TransferSpotlightAction(deathReference.killer.ID, deathReference.killer.IsUnitCharacter));
        }
    }

    public void DettachRestrictor(IStatusEffector effector)
    {
        
    }

    /// <summary>
    /// Always returns false without removing anything. Within this class, the effect is removed
    /// only in OnSpotlightTriggered.
    /// </summary>
    public bool TryRemoveStatusEffect(IStatusEffector effector)
    {
        return false;
    }
}
