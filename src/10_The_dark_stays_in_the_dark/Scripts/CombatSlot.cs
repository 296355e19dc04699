/*
 * CombatSlot models one combat position: the unit standing in it, which is kept inside its
 * TargetSlotInfo, and a list of slot status effects matched by EffectType. Setting the unit
 * detaches the outgoing occupant from every effect and attaches the new one, so the effects follow
 * whoever stands in the slot. The apply, remove, increase and refresh methods change that list and
 * queue matching UI actions on CombatManager.Instance. Those actions carry the effect's list
 * index, which is how the UI finds the effect's icon. The turn methods only post notifications
 * with the slot as sender.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CombatSlot : ISlotStatusEffector
{
    public TargetSlotInfo TargetSlotInformation { get; private set; }
    public IUnit Unit
    {
        get => TargetSlotInformation.Unit;
        // Detaching runs only when the occupant actually changes, and it runs before SetUnit so
        // the effects still receive the outgoing unit. Attaching runs for any non-null value.
        private set
        {
            // Detach previous unit
            if (TargetSlotInformation.Unit != value && TargetSlotInformation.Unit != null)
                DettachUnitFromStatusEffects(TargetSlotInformation.Unit);

            TargetSlotInformation.SetUnit(value);

            // Attach unit to status effects
            if(TargetSlotInformation.Unit != null)
                AttachUnitToStatusEffects(TargetSlotInformation.Unit);
        }
    }
    public List<ISlotStatusEffect> StatusEffects { get; private set; }
    public bool HasUnit => TargetSlotInformation.HasUnit;
    public bool CanSwap => HasUnit && Unit.CanSwap;
    public bool CanBeSwapped => !HasUnit || Unit.CanBeSwapped;
    public int SlotID { get; private set; }
    private bool IsCharacter { get; set; }

    public void SetUnit(IUnit unit) => Unit = unit;

    public CombatSlot(int slotID, bool isCharacter)
    {
        TargetSlotInformation = new TargetSlotInfo(slotID, isCharacter);

        StatusEffects = new List<ISlotStatusEffect>();

        SlotID = slotID;
        IsCharacter = isCharacter;
    }

    /// <summary>
    /// A matching existing effect takes the new content through AddContent, and that call's result
    /// is returned. An unmatched effect is appended and the method returns true. The amount only
    /// shapes the UI: zero marks the count as unchanged (no sound, no pop-up), and a positive
    /// amount flags an increase.
    /// </summary>
    public bool ApplySlotStatusEffect(ISlotStatusEffect statusEffect, int amount)
    {
        bool effectApplied = false;
        bool effectPosition = true;

        for(int i = 0; i < StatusEffects.Count; ++i)
        {
            if(StatusEffects[i].EffectType == statusEffect.EffectType)
            {
                effectPosition = StatusEffects[i].AddContent(statusEffect);

                effectApplied = true;

                // No sound, no pop up
                bool countNotChanged = amount == 0;
                CombatManager.Instance.AddUIAction(new SlotStatusEffectUpdatedUIAction(SlotID, IsCharacter, 
                    i, StatusEffects[i].DisplayText, false, amount, amount > 0, countNotChanged));
                break;
            }
        }

        // Status effect not found
        if (!effectApplied)
        {
            StatusEffects.Add(statusEffect);
            
            // No sound, no pop up
            bool countNotChanged = amount == 0;
            CombatManager.Instance.AddUIAction(new SlotStatusEffectAppliedUIAction(SlotID, IsCharacter, 
                statusEffect.DisplayText, statusEffect.EffectInfo, amount, countNotChanged));

            // Order here: the slot registers as effector, then OnFieldEffectApplied is posted with
            // TargetSlotInformation, and only then is any current occupant attached.
            statusEffect.OnEffectorTriggerAttached(this);
            CombatManager.Instance.PostNotification(TriggerCalls.OnFieldEffectApplied.ToString(),
                TargetSlotInformation, statusEffect);

            if(HasUnit)
            {
                statusEffect.OnTriggerAttached(Unit);
                Unit.SetVolatileUpdateUIAction(false);
            }
        }

        // Returns true if effect was added in a new position
        return effectPosition;
    }
    /// <summary>
    /// Returns 0 when no effect has this type. A non-removable effect is emptied but stays in the
    /// list, and a UI update showing -count is queued only when something was cleared. A removable
    /// effect is taken out and the result is raised to at least 1. For example, if
    /// JustRemoveAllContent returns 0, the caller still gets 1 as proof of removal.
    /// </summary>
    public int TryRemoveSlotStatusEffect(SlotStatusEffectType type)
    {
        int count = 0;

        for(int i = StatusEffects.Count - 1; i >= 0; --i)
        {
            if(StatusEffects[i].EffectType == type)
            {
                count = StatusEffects[i].JustRemoveAllContent();

                // Status effect cannot be removed
                if(!StatusEffects[i].CanBeRemoved)
                {
                    if (count <= 0)
                        break;

                    CombatManager.Instance.AddUIAction(new SlotStatusEffectUpdatedUIAction(SlotID, IsCharacter, 
                    i, StatusEffects[i].DisplayText, false, -count, false, false));
                    break;
                }

                // Status effect can be removed
                if (HasUnit)
                {
                    StatusEffects[i].OnTriggerDettached(Unit);
                    Unit.SetVolatileUpdateUIAction(false);
                }
                
                StatusEffects[i].OnEffectorTriggerDettached();
                // After RemoveAt, i still holds the removed effect's former index, and that index
                // is the one the removal UI action needs.
                StatusEffects.RemoveAt(i);

                CombatManager.Instance.AddUIAction(new SlotStatusEffectRemovedUIAction(SlotID, IsCharacter, i));
                count = Mathf.Max(1, count);
                break;
            }
        }

        return count;
    }
    /// <summary>
    /// The amount is made positive first. Only effects whose IsPositive equals increasePositives
    /// are offered it, and each accepted TryAddContent adds the full amount to the total. For
    /// example, amount -2 with three accepting effects returns 6.
    /// </summary>
    public int IncreaseStatusEffects(int amount, bool increasePositives)
    {
        amount = Mathf.Abs(amount);

        int addedAmount = 0;

        string[] statusEffectsTexts = new string[StatusEffects.Count];

        for(int i = 0; i < StatusEffects.Count; ++i)
        {
            ISlotStatusEffect statusEffect = StatusEffects[i];

            // Save old texts
            statusEffectsTexts[i] = statusEffect.DisplayText;

            if(statusEffect.IsPositive == increasePositives && statusEffect.TryAddContent(amount))
            {
                addedAmount += amount;
            }
        }

        CombatManager.Instance.AddUIAction(new SlotStatusEffectUpdatedAllUIAction(SlotID, IsCharacter,
            statusEffectsTexts, amount, increasePositives));

        // Returns the total amount of status effects increased
        return addedAmount;
    }
    /// <summary>
    /// Unlike TryRemoveSlotStatusEffect, this removes the effect whatever its CanBeRemoved is, and
    /// it only reports whether a match was found.
    /// </summary>
    public bool RemoveSlotStatusEffect(SlotStatusEffectType type)
    {
        bool isRemoved = false;
        for(int i = StatusEffects.Count - 1; i >= 0; --i)
        {
            if(StatusEffects[i].EffectType == type)
            {
                // Detach unit
                if(HasUnit)
                {
                    StatusEffects[i].OnTriggerDettached(Unit);
                    Unit.SetVolatileUpdateUIAction(false);
                }

                StatusEffects[i].OnEffectorTriggerDettached();

                StatusEffects.RemoveAt(i);
                isRemoved = true;

                CombatManager.Instance.AddUIAction(new SlotStatusEffectRemovedUIAction(SlotID, IsCharacter, i));

                break;
            }
        }

        return isRemoved;
    }
    /// <summary>
    /// This changes no state; it only queues a UI refresh for the first effect of the type.
    /// justWaitForPopUpTime is passed in the same position that ApplySlotStatusEffect uses for its
    /// unchanged-count flag.
    /// </summary>
    public void SlotStatusEffectValuesChanged(SlotStatusEffectType type, bool useSpecialSound,
        int amount, bool justWaitForPopUpTime = false)
    {
        for(int i = 0; i < StatusEffects.Count; ++i)
        {
            if(StatusEffects[i].EffectType == type)
            {
                CombatManager.Instance.AddUIAction(new SlotStatusEffectUpdatedUIAction(SlotID, IsCharacter, 
                    i, StatusEffects[i].DisplayText, useSpecialSound, amount, false, justWaitForPopUpTime));
                break;
            }
        }
    }

    /// <summary>
    /// The effect stays in the list; only its restrictor is detached.
    /// </summary>
    public bool DettachSlotStatusRestrictor(SlotStatusEffectType type)
    {
        bool isDettached = false;
        for (int i = StatusEffects.Count - 1; i >= 0; --i)
        {
            if (StatusEffects[i].EffectType == type)
            {
                StatusEffects[i].DettachRestrictor();

                isDettached = true;

                break;
            }
        }

        return isDettached;
    }

    /// <summary>
    /// SetVolatileUpdateUIAction(false) is called once, after all effects have seen the unit.
    /// </summary>
    private void AttachUnitToStatusEffects(IUnit unit)
    {
        foreach (ISlotStatusEffect statusEffect in StatusEffects)
            statusEffect.OnTriggerAttached(unit);

        unit.SetVolatileUpdateUIAction(false);
    }
    private void DettachUnitFromStatusEffects(IUnit unit)
    {
        foreach (ISlotStatusEffect statusEffect in StatusEffects)
            statusEffect.OnTriggerDettached(unit);

        unit.SetVolatileUpdateUIAction(false);
    }


    public bool ContainsStatusEffect(SlotStatusEffectType type)
    {
        for (int i = StatusEffects.Count - 1; i >= 0; --i)
        {
            if (StatusEffects[i].EffectType == type)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// These pass the slot itself as sender, whereas OnFieldEffectApplied passes
    /// TargetSlotInformation.
    /// </summary>
    public void TurnEnd() => CombatManager.Instance.PostNotification(TriggerCalls.OnTurnFinished.ToString(), this, null);
    public void TurnStart() => CombatManager.Instance.PostNotification(TriggerCalls.OnTurnStart.ToString(), this, null);
}
