using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Handles all the ManaBarSlots. There are two ManaBars, MainManaBar and SecondaryMana.
/// </summary>
public class ManaBar
{
    private StoredManaBox _storedManaBox;

    /// <summary>
    /// ID for identifying user save data.
    /// </summary>
    public ManaBarType ID { get; private set; }

    /// <summary>
    /// All slots in the mana bar.
    /// </summary>
    public ManaBarSlot[] ManaBarSlots { get; private set; }
    /// <summary>
    /// Number of mana slots in the mana bar.
    /// </summary>
    public int ManaSlotCount { get; private set; }

    /// <summary>
    /// Creates the mana bar. Add immediate actions through the CombatManager.
    /// </summary>
    /// <param name="manaBarType">The mana bar Type.</param>
    /// <param name="count">The amount of slots in the mana bar.</param>
    public ManaBar(ManaBarType manaBarType, int count, StoredManaBox storeManaBox = null)
    {
        ID = manaBarType;
        _storedManaBox = storeManaBox;

        // Slots start empty. Each slot's SlotIndex equals its array position, which the
        // index-based methods below rely on.
        ManaSlotCount = count;
        ManaBarSlots = new ManaBarSlot[ManaSlotCount];

        for (int i = 0; i < ManaSlotCount; i++)
        {
            ManaBarSlots[i] = new ManaBarSlot(ID, i);
        }
    }

    /// <summary>
    /// Does a check for every mana bar slots.
    /// </summary>
    public bool IsManaBarFull
    {
        get
        {
            // Full means no slot is empty, so a bar with zero slots reports full.
            foreach (var slot in ManaBarSlots)
            {
                if (slot.IsEmpty)
                    return false;
            }
            return true;
        }
    }

    // Mana Bar Adds

    /// <summary>
    /// Adds mana to the mana bar if possible. Starts at index 0 and goes to max.
    /// </summary>
    /// <param name="mana">The mana Color asset.</param>
    /// <returns></returns>
    public bool AddMana(ManaColorSO mana, JumpAnimationInformation jumpInfo = null)
    {
        // Only the lowest-index empty slot is filled. When the bar is full and a stored box
        // exists, the mana goes to the box instead and false is still returned.
        var added = false;
        foreach (var slot in ManaBarSlots)
        {
            if (slot.IsEmpty)
            {
                slot.SetMana(mana);
                CombatManager.Instance.AddUIAction(new AddManaSlotUIAction(ID, slot.SlotIndex, mana, jumpInfo));
                added = true;
                break;
            }
        }
        if (_storedManaBox != null && !added)
        {
            _storedManaBox.AddMana(mana, jumpInfo);
        }

        return added;
    }

    /// <summary>
    /// Adds mana to the mana bar if possible. Returns the number of slot added.
    /// </summary>
    /// <param name="mana">The mana Color asset.</param>
    /// <param name="jumpInfo">The Jump Hander jump info.</param>
    /// <returns></returns>
    public int AddManaAmount(ManaColorSO mana, int amount, JumpAnimationInformation jumpInfo = null)
    {
        if (amount <= 0)
            return 0;

        // Empty slots are filled from index 0 until the amount runs out, and one UI action covers
        // all of them. The rest goes to the stored box, if there is one. For example, 3 empty
        // slots and amount 5 returns 3 and stores 2.
        var slotIndexs = new List<int>();
        foreach (var slot in ManaBarSlots)
        {
            if (slot.IsEmpty)
            {
                slot.SetMana(mana);
                slotIndexs.Add(slot.SlotIndex);
                amount--;
                if (amount <= 0)
                    break;
            }
        }
        if(slotIndexs.Count > 0)
            CombatManager.Instance.AddUIAction(new AddManaToVariousSlotsUIAction(ID, slotIndexs.ToArray(), mana, jumpInfo));

        if(_storedManaBox != null && amount > 0)
        {
            _storedManaBox.AddManaAmount(mana, amount, jumpInfo);
        }

        return slotIndexs.Count;
    }

    /// <summary>
    /// Adds Mana to the specified slot. Used for the SecondaryMana.
    /// </summary>
    /// <param name="manaSlot">The slot in the mana bar to set.</param>
    /// <param name="mana">The mana in the slot to set.</param>
    public bool AddManaToSlot(int manaSlot, ManaColorSO mana, JumpAnimationInformation jumpInfo = null)
    {
        // An invalid index throws here, unlike the Direct methods, which just index the array.
        if (manaSlot < 0 || manaSlot >= ManaSlotCount)
        {
            throw new ArgumentOutOfRangeException("manaSlot", string.Format("manaSlot must be between 0 and {0}", ManaSlotCount - 1));
        }

        if(ManaBarSlots[manaSlot].IsEmpty)
        {
            ManaBarSlots[manaSlot].SetMana(mana);
            CombatManager.Instance.AddUIAction(new AddManaSlotUIAction(ID, manaSlot, mana, jumpInfo));

            return true;
        }
        return false;
    }

    /// <summary>
    /// Fills every empty slot with the given mana color. Optional
    /// method for using a jumpAnimationInfo, ends up being added if it exists.
    /// </summary>
    /// <param name="mana"> The color of the mana to add.</param>
    /// <param name="jumpInfo"> The jump info to override automatic generation of the jump.</param>
    /// <returns></returns>
    public int FillManaBar(ManaColorSO mana, JumpAnimationInformation jumpInfo = null)
    {
        // Unlike AddManaAmount, this never touches the stored box. The return value is the number
        // of slots filled.
        var slotIndexs = new List<int>();
        foreach (var slot in ManaBarSlots)
        {
            if (slot.IsEmpty)
            {
                slot.SetMana(mana);
                slotIndexs.Add(slot.SlotIndex);
            }
        }
        if(slotIndexs.Count > 0)
            CombatManager.Instance.AddUIAction(new AddManaToVariousSlotsUIAction(ID, slotIndexs.ToArray(), mana, jumpInfo));

        return slotIndexs.Count;
    }

    // Mana Bar Consume

    /// <summary>
    /// Removes the color mana from the mana bar. Returns it.
    /// </summary>
    /// <param name="mana">The Color asset mana to consume.</param>
    /// <returns></returns>
    public ManaColorSO ConsumeMana(ManaColorSO mana, JumpAnimationInformation jumpInfo = null, string manaSound = "")
    {
        // Only the first matching slot, in index order, is consumed. A refill from the stored box
        // happens only when something was actually removed.
        ManaColorSO result = null;
        foreach (var slot in ManaBarSlots)
        {
            if (slot.ManaColor == mana)
            {
                result = slot.ConsumeMana();
                CombatManager.Instance.AddUIAction(new ConsumeManaSlotUIAction(ID, slot.SlotIndex, jumpInfo, manaSound));
                break;
            }
        }

        if (result != null)
        {
            FillManaBarWithStoredSlots();
        }
        return result;
    }

    /// <summary>
    /// Removes the mana in the mana bar and resets the slot. Returns the color mana from the mana bar.
    /// </summary>
    /// <param name="manaSlot">Slot index in the ManaBar to clear.</param>
    /// <returns></returns>
    public ManaColorSO ConsumeMana(int manaSlot, JumpAnimationInformation jumpInfo = null, string manaSound = "")
    {
        if (manaSlot < 0 || manaSlot >= ManaSlotCount)
        {
            throw new ArgumentOutOfRangeException("manaSlot", string.Format("manaSlot must be between 0 and {0}", ManaSlotCount - 1));
        }

        // The UI action is queued even if the slot was already empty. The refill only runs when
        // mana was taken out.
        var consumed = ManaBarSlots[manaSlot].ConsumeMana();
        CombatManager.Instance.AddUIAction(new ConsumeManaSlotUIAction(ID, manaSlot, jumpInfo, manaSound));
        if (consumed != null)
        {
            FillManaBarWithStoredSlots();
        }
        return consumed;
    }

    /// <summary>
    /// Consume an amount of mana by one color if present. Returns the amount of slots changed.
    /// </summary>
    /// <param name="mana">Color of mana to consume.</param>
    /// <param name="amount">The amount to consume.</param>
    /// <returns></returns>
    public int ConsumeAmountMana(ManaColorSO mana, int amount, JumpAnimationInformation jumpInfo = null, string manaSound = "")
    {
        if (amount <= 0)
            return 0;

        // Matching slots are consumed from index 0 until the amount is reached. A smaller count is
        // returned when fewer slots match.
        var slotIndexs = new List<int>();
        foreach (var slot in ManaBarSlots)
        {
            if (slot.ManaColor == mana)
            {
                slot.ConsumeMana();
                slotIndexs.Add(slot.SlotIndex);
                amount--;
                if (amount <= 0)
                    break;
            }
        }

        if (slotIndexs.Count > 0)
            CombatManager.Instance.AddUIAction(new ConsumeVariousManaSlotsUIAction(ID, slotIndexs.ToArray(), jumpInfo, manaSound));

        if(slotIndexs.Count > 0)
            FillManaBarWithStoredSlots();

        return slotIndexs.Count;
    }

    /// <summary>
    /// Consumes a random amount slots. Returns the amount of slots changed.
    /// </summary>
    /// <param name="amount">The amount to consume.</param>
    /// <returns></returns>
    public int ConsumeRandomMana(int amount, JumpAnimationInformation jumpInfo = null, string manaSound = "")
    {
        if (amount <= 0)
            return 0;

        var filledSlots = new List<int>();
        for (int i = 0; i < ManaBarSlots.Length; i++)
        {
            if (!ManaBarSlots[i].IsEmpty)
            {
                filledSlots.Add(i);
            }
        }
        
        // No more slots can be taken than are filled: amount 5 with 2 filled slots consumes 2.
        // Removing each pick from filledSlots keeps a slot from being chosen twice.
        var consumeSlotsCount = Mathf.Min(amount, filledSlots.Count);
        var slotIndexs = new List<int>();
        for (int i = 0; i < consumeSlotsCount; i++)
        {
            var randSlot = UnityEngine.Random.Range(0, filledSlots.Count);
            ManaBarSlots[filledSlots[randSlot]].ConsumeMana();
            slotIndexs.Add(ManaBarSlots[filledSlots[randSlot]].SlotIndex);
            filledSlots.RemoveAt(randSlot);
        }

        if (slotIndexs.Count > 0)
            CombatManager.Instance.AddUIAction(new ConsumeVariousManaSlotsUIAction(ID, slotIndexs.ToArray(), jumpInfo, manaSound));

        if (consumeSlotsCount > 0)
            FillManaBarWithStoredSlots();

        return consumeSlotsCount;
    }

    /// <summary>
    /// Consumes a random amount slots that are not the colors listed. Returns the amount of slots changed.
    /// </summary>
    /// <param name="amount">The amount to consume.</param>
    /// <returns></returns>
    public int ConsumeRandomManaButColors(int amount, ManaColorSO[] manas, JumpAnimationInformation jumpInfo = null, string manaSound = "")
    {
        // A null exclusion list consumes nothing. An empty list behaves like ConsumeRandomMana.
        if (amount <= 0 || manas == null)
            return 0;

        var filledSlots = new List<int>();
        for (int i = 0; i < ManaBarSlots.Length; i++)
        {
            if (!ManaBarSlots[i].IsEmpty)
            {
                var valid = true;
                foreach (var mana in manas)
                {
                    if (ManaBarSlots[i].ManaColor == mana)
                    {
                        valid = false;
                        break;
                    }
                }

                if(valid)
                    filledSlots.Add(i);
            }
        }

        // The same clamped, no-repeat random pick as ConsumeRandomMana, limited to slots whose
        // color is not in manas.
        var consumeSlotsCount = Mathf.Min(amount, filledSlots.Count);
        var slotIndexs = new List<int>();
        for (int i = 0; i < consumeSlotsCount; i++)
        {
            var randSlot = UnityEngine.Random.Range(0, filledSlots.Count);
            ManaBarSlots[filledSlots[randSlot]].ConsumeMana();
            slotIndexs.Add(ManaBarSlots[filledSlots[randSlot]].SlotIndex);
            filledSlots.RemoveAt(randSlot);
        }

        if (slotIndexs.Count > 0)
            CombatManager.Instance.AddUIAction(new ConsumeVariousManaSlotsUIAction(ID, slotIndexs.ToArray(), jumpInfo, manaSound));

        if (consumeSlotsCount > 0)
            FillManaBarWithStoredSlots();

        return consumeSlotsCount;
    }

    /// <summary>
    /// Removes the first mana possible in the mana bar.
    /// </summary>
    /// <returns>The ManaColor that was removed. Null otherwise.</returns>
    public ManaColorSO ConsumeFirstMana(JumpAnimationInformation jumpInfo = null, string manaSound = "")
    {
        // The lowest-index filled slot is taken. When the bar is empty it returns null and queues
        // no UI action.
        ManaColorSO consumedMana = null;
        foreach (var slot in ManaBarSlots)
        {
            if (!slot.IsEmpty)
            {
                consumedMana = slot.ConsumeMana();
                CombatManager.Instance.AddUIAction(new ConsumeManaSlotUIAction(ID, slot.SlotIndex, jumpInfo, manaSound));
                break;
            }
        }
        if (consumedMana != null)
        {
            FillManaBarWithStoredSlots();
        }
        return consumedMana;
    }

    /// <summary>
    /// Removes all mana in the mana bar. If zero, it removes nothing.
    /// </summary>
    /// <returns> Number of mana consumed.</returns>
    public int ConsumeAllMana(JumpAnimationInformation jumpInfo = null, string manaSound = "")
    {
        // All filled slots are emptied first, then one UI action covers them all, and only then
        // does the stored box refill the bar.
        var filledSlots = new List<int>();
        foreach (var slot in ManaBarSlots)
        {
            if (!slot.IsEmpty)
            {
                slot.ConsumeMana();
                filledSlots.Add(slot.SlotIndex);
            }
        }

        if(filledSlots.Count > 0)
            CombatManager.Instance.AddUIAction(new ConsumeVariousManaSlotsUIAction(ID, filledSlots.ToArray(), jumpInfo, manaSound));

        if (filledSlots.Count > 0)
        {
            FillManaBarWithStoredSlots();
        }

        return filledSlots.Count;
    }

    /// <summary>
    /// Consume all mana in the mana bar if it isnt the excluded color.
    /// </summary>
    /// <param name="mana">Color asset to exclude.</param>
    /// <returns>Number of mana slot consumed.</returns>
    public int ConsumeAllManaButColor(ManaColorSO mana, JumpAnimationInformation jumpInfo = null, string manaSound = "")
    {
        var filledSlots = new List<int>();

        foreach (var slot in ManaBarSlots)
        {
            // Empty slots are skipped even when mana is null, so only slots that hold a different
            // color are consumed.
            if (!slot.IsEmpty && slot.ManaColor != mana)
            {
                slot.ConsumeMana();
                filledSlots.Add(slot.SlotIndex);
            }
        }

        if (filledSlots.Count > 0)
            CombatManager.Instance.AddUIAction(new ConsumeVariousManaSlotsUIAction(ID, filledSlots.ToArray(), jumpInfo, manaSound));

        if (filledSlots.Count > 0)
        {
            FillManaBarWithStoredSlots();
        }

        return filledSlots.Count;
    }

    /// <summary>
    /// Consume all mana of one color.
    /// </summary>
    /// <param name="mana">Mana color to consume.</param>
    /// <returns>Amount of slots consumed.</returns>
    public int ConsumeAllManaColor(ManaColorSO mana, JumpAnimationInformation jumpInfo = null, string manaSound = "")
    {
        var filledSlots = new List<int>();

        foreach (var slot in ManaBarSlots)
        {
            if (!slot.IsEmpty && slot.ManaColor == mana)
            {
                slot.ConsumeMana();
                filledSlots.Add(slot.SlotIndex);
            }
        }

        if (filledSlots.Count > 0)
            CombatManager.Instance.AddUIAction(new ConsumeVariousManaSlotsUIAction(ID, filledSlots.ToArray(), jumpInfo, manaSound));

        if (filledSlots.Count > 0)
        {
            FillManaBarWithStoredSlots();
        }

        return filledSlots.Count;
    }

    /// <summary>
    /// Entries for other bars are skipped. Matching entries are consumed without checking that the
    /// slot held mana, and ManaSlotIndex is not range-checked.
    /// </summary>
    public int ConsumeFromFilledMana(FilledManaCost[] filled, JumpAnimationInformation jumpInfo = null, string manaSound = "")
    {
        var filledSlots = new List<int>();

        foreach (var fill in filled)
        {
            if(fill.ManaBarIndex == ID)
            {
                ManaBarSlots[fill.ManaSlotIndex].ConsumeMana();
                filledSlots.Add(fill.ManaSlotIndex);
            }
        }

        if (filledSlots.Count > 0)
            CombatManager.Instance.AddUIAction(new ConsumeVariousManaSlotsUIAction(ID, filledSlots.ToArray(), jumpInfo, manaSound));

        if (filledSlots.Count > 0)
        {
            FillManaBarWithStoredSlots();
        }

        return filledSlots.Count;
    }

    // Mana Bar Drag Drop

    /// <summary>
    /// Swaps the current ManaDrag with the ManaColor of the new ManaDrop.
    /// </summary>
    /// <param name="dragSlot"></param>
    /// <param name="dropSlot"></param>
    /// <returns></returns>
    public bool TrySwapDragDropSlots(int dragSlot, int dropSlot)
    {
        // Only the drag slot must hold mana. An empty drop slot turns this into a move that leaves
        // the drag slot empty. No UI action is queued, and indexes are not range-checked.
        if (ManaBarSlots[dragSlot].IsEmpty)
            return false;

        var dragDataMana = ManaBarSlots[dragSlot].ManaColor;
        var dropDataMana = ManaBarSlots[dropSlot].ManaColor;

        ManaBarSlots[dropSlot].SetMana(dragDataMana);
        ManaBarSlots[dragSlot].SetMana(dropDataMana);

        return true;
    }

    /// <summary>
    /// Does not trigger anything, it just adds the mana.
    /// </summary>
    /// <param name="mana"></param>
    public int DirectAddMana(ManaColorSO mana)
    {
        // Returns the index of the slot filled, or -1 when the bar is full. The stored box and UI
        // are never involved.
        var addedSlot = -1;
        foreach (var slot in ManaBarSlots)
        {
            if (slot.IsEmpty)
            {
                slot.SetMana(mana);
                addedSlot = slot.SlotIndex;
                break;
            }
        }
        return addedSlot;
    }

    /// <summary>
    /// Does not trigger anything, it just adds the mana.
    /// </summary>
    /// <param name="manaSlot"></param>
    /// <param name="mana"></param>
    public bool DirectAddManaToSlot(int manaSlot, ManaColorSO mana)
    {
        // There is no range check, so an invalid index throws from the array access.
        if (ManaBarSlots[manaSlot].IsEmpty)
        {
            ManaBarSlots[manaSlot].SetMana(mana);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Just drops the mana in the slot into the currentMana and does not trigger anything.
    /// </summary>
    public ManaColorSO DirectConsumeMana(int manaSlot)
    {
        // Returns null when the slot is already empty. No refill from the stored box follows.
        return ManaBarSlots[manaSlot].ConsumeMana();
    }

    /// <summary>
    /// Swaps all ManaColors from one color to the next and shifts it into the next color.
    /// </summary>
    /// <param name="color1"> First color to swap.</param>
    /// <param name="color2"> Second color to swap.</param>
    /// <returns> The amount of swaps made.</returns>
    public int ModifyBetweenMana(ManaColorSO color1, ManaColorSO color2)
    {
        // The second check also treats a Unity object that compares equal to null as missing, not
        // just a null reference.
        if (color1 == null || color1.Equals(null))
            return 0;
        if (color2 == null || color2.Equals(null))
            return 0;

        var slotIndexs = new List<int>();
        var manas = new List<ManaColorSO>();

        // Each slot is tested against color1 first. So when both arguments are the same color, the
        // matching slots keep that color but are still counted and sent to the UI.
        foreach (var slot in ManaBarSlots)
        {
            if (!slot.IsEmpty)
            {
                if(slot.ManaColor == color1)
                {
                    slot.SetMana(color2);
                    slotIndexs.Add(slot.SlotIndex);
                    manas.Add(color2); 
                }
                else if(slot.ManaColor == color2)
                {
                    slot.SetMana(color1);
                    slotIndexs.Add(slot.SlotIndex);
                    manas.Add(color1);
                }
            }
        }

        if (slotIndexs.Count > 0)
        {
            CombatManager.Instance.AddUIAction(new ModifyManaSlotsUIAction(ID, slotIndexs.ToArray(), manas.ToArray()));
        }

        return slotIndexs.Count;
    }

    /// <summary>
    /// Changes the color of all slots with random options.
    /// </summary>
    /// <param name="options"> The different mana colors for the random options.</param>
    /// <returns> Amount of slots changed.</returns>
    public int RandomizeAllMana(ManaColorSO[] options)
    {
        var slotIndexs = new List<int>();
        var manas = new List<ManaColorSO>();

        foreach (var slot in ManaBarSlots)
        {
            if (!slot.IsEmpty)
            {
                // Each filled slot gets an independent pick, so colors can repeat. Empty slots
                // stay empty.
                var rand = UnityEngine.Random.Range(0, options.Length);

                slot.SetMana(options[rand]);
                slotIndexs.Add(slot.SlotIndex);
                manas.Add(options[rand]);
            }
        }

        if (slotIndexs.Count > 0)
        {
            CombatManager.Instance.AddUIAction(new ModifyManaSlotsUIAction(ID, slotIndexs.ToArray(), manas.ToArray()));
        }

        return slotIndexs.Count;
    }

    /// <summary>
    /// Moves stored mana into empty slots in index order, oldest stored mana first. This is called
    /// after every consume that removed something.
    /// </summary>
    private void FillManaBarWithStoredSlots()
    {
        if (_storedManaBox == null)
            return;


        var emptySlotIndexes = new List<int>();
        for (int i = 0; i < ManaSlotCount; i++)
        {
            // The box count does not change inside this loop. So either nothing is collected,
            // because the box is empty, or every empty slot is collected.
            if(_storedManaBox.StoredSlots.Count <= 0)
            {
                break;
            }
            if (ManaBarSlots[i].IsEmpty)
            {
                emptySlotIndexes.Add(i);
            }
        }
        // The result is clamped to what is stored and is null when nothing is retrieved. For
        // example, 3 empty slots with 2 stored yields 2 manas, and the third index is dropped
        // below.
        var manas = _storedManaBox.RetrieveManaAmount(emptySlotIndexes.Count);
        // Walking backwards lets RemoveAt drop the surplus indexes without shifting the ones still
        // to visit. That keeps manas[i] paired with emptySlotIndexes[i].
        for (int i = emptySlotIndexes.Count - 1; i >= 0; i--)
        {
            if (manas.Length > i)
            {
                ManaBarSlots[emptySlotIndexes[i]].SetMana(manas[i]);
            }
            else
            {
                emptySlotIndexes.RemoveAt(i);
                continue;
            }
        }

        if(emptySlotIndexes.Count > 0)
        {
            CombatManager.Instance.AddUIAction(new AddVariousManaToVariousSlotsUIAction(ID, emptySlotIndexes.ToArray(), manas, null));
        }
    }
}
