/*
 * Stops units in a slot from swapping, and stops units that aren't characters from being swapped,
 * while Duration or restrictors last. OnEffectorTriggerAttached stores the slot's effector and
 * ticks Duration at each turn end. OnTriggerAttached and OnTriggerDettached handle each unit,
 * adding the field effect and the swap observers. Ticking, restrictor loss and removal all go
 * through the stored Effector, so the effector must be attached first.
 */
using System;
using UnityEngine;
using System.Linq;

public class Constricted_SlotStatusEffect : ISlotStatusEffect, ITriggerEffect<IUnit>
{
    //Contructor parameters
    public int Restrictor { get; private set; }
    public bool CanBeRemoved => Restrictor <= 0;
    public bool IsPositive => false;
    /// <summary>
    /// Duration 3 with Restrictor 1 gives "3(1)", Duration 0 with Restrictor 2 gives "(2)", and
    /// both zero give an empty string.
    /// </summary>
    public string DisplayText
    {
        get
        {
            string str = "";
            if (Duration > 0)
                str += Duration;
            if (Restrictor > 0)
                str += "(" + Restrictor + ")";
            return str;
        }
    }
    public int Duration { get; private set; }
    public int SlotID { get; private set; }
    public ISlotStatusEffector Effector { get; private set; }
    public SlotStatusEffectType EffectType { get { return SlotStatusEffectType.Constricted; } }
    public SlotStatusEffectInfoSO EffectInfo { get; private set; }

    public void SetEffectInformation(SlotStatusEffectInfoSO effectInfo)
    {
        EffectInfo = effectInfo;
    }

    //Constructor
    public Constricted_SlotStatusEffect(int slotID, int duration, int restrictors = 0)
    {
        SlotID = slotID;
        Duration = duration;
        Restrictor = restrictors;
    }

    //Deep Copy function
    public ISlotStatusEffect DeepCopy(int newSlotID)
    {
        // Effector is not copied, so the copy needs its own OnEffectorTriggerAttached before it
        // can tick or be removed.
        var obj = new Constricted_SlotStatusEffect(newSlotID, Duration, Restrictor);
        obj.SetEffectInformation(EffectInfo);
        return obj;
    }

    //Mergeable function
    public bool AddContent(ISlotStatusEffect content)
    {
        // content must be a Constricted_SlotStatusEffect, because any other type makes the cast
        // null and the Duration read throws. Merging 2 turns into 3 gives 5.
        Duration += (content as Constricted_SlotStatusEffect).Duration;
        Restrictor += content.Restrictor;
        return true;
    }
    public bool TryAddContent(int amount)
    {
        Duration += amount;
        return true;
    }
    public int JustRemoveAllContent()
    {
        var amount = Duration;
        Duration = 0;
        return amount;
    }

    //Trigger Effect Functions
    public void OnTriggerAttached(IUnit caller)
    {
        caller.AddFieldEffect(EffectType);
        CombatManager.Instance.AddObserver(OnSwapStatusTriggered, TriggerCalls.CanSwap.ToString(), caller);
        CombatManager.Instance.AddObserver(OnSwappedStatusTriggered, TriggerCalls.CanBeSwapped.ToString(), caller);
    }
    public void OnTriggerDettached(IUnit caller)
    {
        caller.RemoveFieldEffect(EffectType);
        CombatManager.Instance.RemoveObserver(OnSwapStatusTriggered, TriggerCalls.CanSwap.ToString(), caller);
        CombatManager.Instance.RemoveObserver(OnSwappedStatusTriggered, TriggerCalls.CanBeSwapped.ToString(), caller);
    }

    //Slot StatusEffectorTrigger functions
    public void OnEffectorTriggerAttached(ISlotStatusEffector caller)
    {
        // Kept because ReduceDuration, DettachRestrictor and TryRemoveSlotStatusEffect all report
        // through it.
        this.Effector = caller;
        //We subscribe to OnTurnFinished because Constricted has ticking durations.
        CombatManager.Instance.AddObserver(OnStatusTick, TriggerCalls.OnTurnFinished.ToString(), Effector);
    }

    public void OnEffectorTriggerDettached()
    {
        CombatManager.Instance.RemoveObserver(OnStatusTick, TriggerCalls.OnTurnFinished.ToString(), Effector);
    }

    //Action caller
    public void OnSubActionTrigger(object sender, object args) { }

    //Action listeners
    private void OnSwapStatusTriggered(object sender, object args)
    {
       (args as BooleanWithTriggerReference).value = false;
    }

    private void OnSwappedStatusTriggered(object sender, object args)
    {
        // A unit whose IsUnitCharacter is true can still be swapped, and only other units are held
        // in place.
        if((sender as IUnit).IsUnitCharacter) { return; }
        (args as BooleanWithTriggerReference).value = false;
    }

    //Tick Down Duration. Giving it an unessecary argument since it will always run through effectors current effect. args is AppliedStatusEffectData.
    private void OnStatusTick(object sender, object args)
    {
        ReduceDuration();
    }

    //Duration handler.
    private void ReduceDuration()
    {
        int prevDuration = Duration;
        // The value is clamped at zero, so a tick at 0 leaves prevDuration equal to Duration and
        // nothing is reported.
        Duration = Mathf.Max(0, Duration - 1);
        //If we didnt remove this effect as a result of status tick. Then update the score for new duration.
        if (!TryRemoveSlotStatusEffect())
        {
            if (prevDuration != Duration)
                Effector.SlotStatusEffectValuesChanged(EffectType, false, Duration - prevDuration, false);
        }
    }

    public void DettachRestrictor()
    {
        Restrictor--;
        // With Duration already 0, losing the last restrictor removes the effect; otherwise the
        // effector gets a zero delta.
        if (!TryRemoveSlotStatusEffect())
            Effector.SlotStatusEffectValuesChanged(EffectType, false, 0, false);
    }

    public bool TryRemoveSlotStatusEffect()
    {
        if (Duration <= 0 && CanBeRemoved)
        {
            Effector.RemoveSlotStatusEffect(EffectType);
            return true;
        }
        return false;
    }
}
