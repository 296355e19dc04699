using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The StoredManaBox for the combat mechanics. Holds any number of ManaColorSO's.
/// </summary>
public class StoredManaBox
{
    /// <summary>
    /// The data of all stored mana.
    /// </summary>
    public List<ManaColorSO> StoredSlots { get; private set; } = new List<ManaColorSO>();

    /// <summary>
    /// The most recently added mana. Reading it with an empty box throws from the list indexer.
    /// </summary>
    public ManaColorSO LastSlot
    {
        get
        {
            return StoredSlots[StoredSlots.Count - 1];
        }
    }

    /// <summary>
    /// Same as StoredSlots.Count.
    /// </summary>
    public int OverflowManaAmount
    {
        get
        {
            return StoredSlots.Count;
        }
    }

    public StoredManaBox()
    {
    }

    /// <summary>
    /// Adds mana to the box.
    /// </summary>
    public void AddMana(ManaColorSO mana, JumpAnimationInformation jumpInfo)
    {
        // Mana is appended at the end while every removal takes index 0, so the box is first in,
        // first out.
        StoredSlots.Add(mana);
        CombatManager.Instance.AddUIAction(new AddManaToOverflowUIAction(mana, jumpInfo));
        CombatManager.Instance.PostNotification(TriggerCalls.OnOverflowAdded.ToString(), null, null);
    }

    /// <summary>
    /// Adds mana to the box by a specific amount.
    /// </summary>
    /// <param name="mana"></param>
    /// <param name="amount"></param>
    /// <param name="jumpInfo"></param>
    public void AddManaAmount(ManaColorSO mana, int amount, JumpAnimationInformation jumpInfo)
    {
        // A zero or negative amount adds nothing and posts no notification. Otherwise one UI
        // action and one notification cover the whole batch.
        for (int i = 0; i < amount; i++)
        {
            StoredSlots.Add(mana);
        }
        if(amount > 0)
        {
            CombatManager.Instance.AddUIAction(new AddVariousManaToOverflowUIAction(mana, amount, jumpInfo));
            CombatManager.Instance.PostNotification(TriggerCalls.OnOverflowAdded.ToString(), null, null);
        }
    }

    /// <summary>
    /// Removes the first mana of the box, if zero does nothing
    /// </summary>
    /// <returns>The mana removed.</returns>
    public ManaColorSO RetrieveFirstMana()
    {
        if (StoredSlots.Count <= 0)
            return null;

        var result = StoredSlots[0];
        StoredSlots.RemoveAt(0);

        // The UI removes one sphere, matching the one list entry removed.
        CombatManager.Instance.AddUIAction(new RemoveOverflowManaUIAction(1));
        return result;
    }

    /// <summary>
    /// Retrieves manas up to the amount.
    /// </summary>
    /// <param name="amount">Amount to retrieve. If zero or less, does nothing.</param>
    /// <returns></returns>
    public ManaColorSO[] RetrieveManaAmount(int amount)
    {
        // The amount is clamped to the stored count. For example, asking for 5 with 2 stored
        // returns 2. Returns null rather than an empty array when nothing is retrieved.
        amount = Mathf.Min(amount, StoredSlots.Count);
        if (amount <= 0)
            return null;

        var results = new ManaColorSO[amount];
        for (int i = 0; i < results.Length; i++)
        {
            results[i] = StoredSlots[0];
            StoredSlots.RemoveAt(0);
        }

        CombatManager.Instance.AddUIAction(new RemoveOverflowManaUIAction(amount));
        return results;
    }

    /// <summary>
    /// Removes all mana in the stored mana box if there is any.
    /// </summary>
    /// <returns>Count of mana slots consumed.</returns>
    public int DepleteAllStoredMana()
    {
        var amount = StoredSlots.Count;
        // No UI action is queued when the box was already empty.
        StoredSlots.Clear();
        if(amount > 0)
            CombatManager.Instance.AddUIAction(new DepleteOverflowManaUIAction());

        return amount;
    }

    /// <summary>
    /// Depletes the stored mana by a specific amount. Only ones that exist will be removed.
    /// </summary>
    /// <param name="amount">Amount to deplete.</param>
    /// <returns>The amount removed.</returns>
    public int DepleteStoredMana(int amount)
    {
        var count = 0;
        // A zero or negative amount removes nothing. Removal stops early when the box runs out,
        // and the UI is told the actual count.
        for (int i = 0; i < amount; i++)
        {
            if (StoredSlots.Count <= 0)
                break;

            StoredSlots.RemoveAt(0);
            count++;
        }
        if (count > 0)
            CombatManager.Instance.AddUIAction(new RemoveOverflowManaUIAction(count));

        return count;
    }
}
