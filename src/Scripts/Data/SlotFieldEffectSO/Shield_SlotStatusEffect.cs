/*
 * Places a shield on a slot that absorbs direct damage dealt to the unit in it. Being-damaged
 * events add a ShieldIntValueModifier holding this shield, and CalculateShieldModifier spends
 * Defense against an incoming amount and reports the block. At each effector turn start, Defense
 * is halved. Effector must be attached before ticking, blocking or removal, as those call back
 * into it.
 */
using UnityEngine;

public class Shield_SlotStatusEffect : ISlotStatusEffect, ITriggerEffect<IUnit>, IShieldModifier
{
    public int Restrictor { get; private set; }
    public bool CanBeRemoved => Restrictor <= 0;
    public bool IsPositive => true;
    /// <summary>
    /// Example: Defense 5 with Restrictor 2 shows "5(2)".
    /// </summary>
    public string DisplayText
    {
        get
        {
            string displayText = "";

            if (Defense > 0)
            {
                displayText += Defense;
            }

            if (Restrictor > 0)
            {
                displayText += "(" + Restrictor + ")";
            }

            return displayText;
        }
    }
    public int Defense { get; private set; }
    public int SlotID { get; private set; }
    public bool IsCharacterSlot { get; private set; }
    public ISlotStatusEffector Effector { get; private set; }
    public SlotStatusEffectType EffectType => SlotStatusEffectType.Shield;
    public SlotStatusEffectInfoSO EffectInfo { get; private set; }
    /// <summary>
    /// Always true, so damage that is not direct is never shielded.
    /// </summary>
    private const bool _onlyDirectDamage = true;

    public Shield_SlotStatusEffect(int slotID, int defense, bool isCharacterSlot, int restrictors = 0)
    {
        SlotID = slotID;
        Defense = defense;
        Restrictor = restrictors;
        IsCharacterSlot = isCharacterSlot;
    }

    public void SetEffectInformation(SlotStatusEffectInfoSO effectInfo)
    {
        EffectInfo = effectInfo;
    }

    /// <summary>
    /// Copies Defense, side, Restrictor and EffectInfo. Effector is left unset until
    /// OnEffectorTriggerAttached.
    /// </summary>
    public ISlotStatusEffect DeepCopy(int newSlotID)
    {
        Shield_SlotStatusEffect a = new Shield_SlotStatusEffect(newSlotID, Defense, IsCharacterSlot, Restrictor);
        a.SetEffectInformation(EffectInfo);
        return a;
    }

    /// <summary>
    /// Sums both Defense and Restrictor; content must be a Shield_SlotStatusEffect.
    /// </summary>
    public bool AddContent(ISlotStatusEffect content)
    {
        Defense += (content as Shield_SlotStatusEffect).Defense;
        Restrictor += content.Restrictor;
        return true;
    }

    public bool TryAddContent(int amount)
    {
        Defense += amount;
        return true;
    }

    /// <summary>
    /// Zeroes Defense and returns what it held. Restrictor stays.
    /// </summary>
    public int JustRemoveAllContent()
    {
        int amount = Defense;
        Defense = 0;
        return amount;
    }

    public void OnTriggerAttached(IUnit caller)
    {
        caller.AddFieldEffect(EffectType);

        CombatManager.Instance.AddObserver(OnStatusTriggered, TriggerCalls.OnBeingDamaged.ToString(), caller);
    }

    public void OnTriggerDettached(IUnit caller)
    {
        caller.RemoveFieldEffect(EffectType);

        CombatManager.Instance.RemoveObserver(OnStatusTriggered, TriggerCalls.OnBeingDamaged.ToString(), caller);
    }

    public void OnEffectorTriggerAttached(ISlotStatusEffector caller)
    {
        Effector = caller;
        CombatManager.Instance.AddObserver(OnStatusTick, TriggerCalls.OnTurnStart.ToString(), Effector);
    }
    public void OnEffectorTriggerDettached()
    {
        CombatManager.Instance.RemoveObserver(OnStatusTick, TriggerCalls.OnTurnStart.ToString(), Effector);
    }

    public void OnSubActionTrigger(object sender, object args)
    {
        
    }

    void OnStatusTick(object sender, object args)
    {
        var previous = Defense;
        // Integer halving turns 7 into 3 and 1 into 0, so a shield without restrictors disappears
        // after a few turns. For 7, the effector is told of a change of −4.
        Defense /= 2;

        if (!TryRemoveSlotStatusEffect())
        {
            Effector.SlotStatusEffectValuesChanged(EffectType, false, Defense - previous, false);
        }
    }

    void OnStatusTriggered(object sender, object args)
    {
        DamageReceivedValueChangeException damageReceived = args as DamageReceivedValueChangeException;

        // The checks run in order: shield-ignoring hits, then non-direct hits, then hits whose
        // slot range excludes this slot all leave damage untouched.
        if(damageReceived.ignoreShield)
            return;

        if(_onlyDirectDamage)
        {
            if (!damageReceived.directDamage)
                return;
        }

        // The range is inclusive, so a hit on slots 1 to 3 reaches a shield on slot 3.
        if (SlotID < damageReceived.affectedStartSlot || SlotID > damageReceived.affectedEndSlot)
            return;

        damageReceived.AddModifier(new ShieldIntValueModifier(this));
    }

    /// <summary>
    /// Absorbs up to Defense from amount and spends it, then blocks a further amount up to
    /// Restrictor without reducing Restrictor. Returns the total blocked.
    /// </summary>
    public int CalculateShieldModifier(int amount)
    {
        int blockedAmount = Mathf.Min(Defense, amount);

        Defense -= blockedAmount;

        // Example: Defense 4, Restrictor 2, amount 10. First 4 is blocked and Defense becomes 0,
        // then 2 more, so 6 is returned and the shield stays because of the restrictors.
        if(blockedAmount < amount)
        {
            blockedAmount += Mathf.Min(Restrictor, amount - blockedAmount);
        }

        // Falls back to an empty sound event name when no effect info is set.
        string specialSoundEvent = EffectInfo != null ? EffectInfo.SpecialSoundEvent : "";

        CombatManager.Instance.AddUIAction(new PlayShieldEffectUIAction(specialSoundEvent,SlotID, IsCharacterSlot, blockedAmount));

        if (!TryRemoveSlotStatusEffect())
        {
            Effector.SlotStatusEffectValuesChanged(EffectType, true, 0, true);
        }

        return blockedAmount;
    }

    /// <summary>
    /// A detached restrictor may leave an empty shield removable, so removal is tried at once.
    /// </summary>
    public void DettachRestrictor()
    {
        Restrictor--;

        if (!TryRemoveSlotStatusEffect())
        {
            Effector.SlotStatusEffectValuesChanged(EffectType, false, 0, false);
        }
    }

    /// <summary>
    /// Removes the shield through the effector only when Defense is spent and no restrictor
    /// remains, and returns whether it did.
    /// </summary>
    public bool TryRemoveSlotStatusEffect()
    {
        if (Defense <= 0 && CanBeRemoved)
        {
            Effector.RemoveSlotStatusEffect(EffectType);
            return true;
        }

        return false;
    }
}
