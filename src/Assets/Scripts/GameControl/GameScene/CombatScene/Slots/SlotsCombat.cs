using System;
using System.Collections.Generic;
using UnityEngine;
using Tools;

/// <summary>
/// Manages the overall slots, including player character slots and enemy character slots.<br/>
/// Can be accessed at any time for quick access to slot information.
/// </summary>
[Serializable]
public class SlotsCombat
{
    /// <summary>
    /// A character takes one slot per index here, since AddCharacterToSlot fills only slotID
    /// whatever the unit's Size.
    /// </summary>
    [SerializeField] private CombatSlot[] _characterSlots;
    public CombatSlot[] CharacterSlots { get => _characterSlots; private set => _characterSlots = value; }

    /// <summary>
    /// An enemy of Size n fills n consecutive slots that all reference the same unit. Its leftmost
    /// slot equals Unit.SlotID, and checks of the form Unit.SlotID == i use that to tell an origin
    /// slot from an extension.
    /// </summary>
    [SerializeField] private CombatSlot[] _enemySlots;
    public CombatSlot[] EnemySlots { get => _enemySlots; private set => _enemySlots = value; }

    /// <summary>
    /// FirstSwapSlot is -1 whenever InSwapMode is false; every path that clears the mode also
    /// resets it.
    /// </summary>
    public bool InSwapMode { get; private set; } = false;
    public int FirstSwapSlot { get; private set; } = -1;

    /// <summary>
    /// Starts locked, so TrySwapCharacter ignores every press until the unlock notification
    /// arrives.
    /// </summary>
    public bool PlayerInputLocked { get; private set; } = true;

    /// <summary>
    /// True if any single enemy slot is free, even when no consecutive run is wide enough for a
    /// larger enemy. With zero enemy slots it returns false.
    /// </summary>
    public bool HasEnemyEmptySlots
    {
        get
        {
            foreach (CombatSlot slot in _enemySlots)
            {
                if (!slot.HasUnit)
                    return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Creates a new slot environment to store a set of character and enemy slots
    /// </summary>
    /// <param name="characterSlotCount">The number of character slots in the environment</param>
    /// <param name="enemySlotCount">The number of enemy slots in the environment</param>
    public SlotsCombat(int characterSlotCount, int enemySlotCount)
    {
        // Slot IDs equal array indices. Character slots are created with true and enemy slots with
        // false.
        CharacterSlots = new CombatSlot[characterSlotCount];
        EnemySlots = new CombatSlot[enemySlotCount];

        for (int i = 0; i < characterSlotCount; i++)
            CharacterSlots[i] = new CombatSlot(i, true);
        
        for (int i = 0; i < enemySlotCount; i++)
            EnemySlots[i] = new CombatSlot(i, false);
    }

    /// <summary>
    /// Sets up the notification observers to lock player inputs when asked for
    /// </summary>
    /// <param name="notifications">The Notifications dispatch unit to attach the observers to</param>
    public void SetUpNotifications(Notifications notifications)
    {
        // Without this call PlayerInputLocked never leaves its initial true, so the player can
        // never start a swap.
        notifications.AddObserver(LockPlayerInput, Utils.playerInputLockNtf);
        notifications.AddObserver(UnlockPlayerInput, Utils.playerInputUnlockNtf);
    }

    // LOCK, UNLOCK SWAPPING
    #region Lock, Unlock Swapping

    private void LockPlayerInput(object sender, object args)
    {
        PlayerInputLocked = true;
        // Locking also drops a half-picked swap, so no pending first slot survives while input is
        // blocked.
        TryCancelSwapMode();
    }

    private void UnlockPlayerInput(object sender, object args)
    {
        PlayerInputLocked = false;
    }

    #endregion

    /// <summary>
    /// Sets a character at a given character slot ID.<br/>
    /// Marks the character as initialized at the given slot ID, as a result of this method.
    /// </summary>
    /// <param name="character">The character to add to the character slot</param>
    /// <param name="slotID">The slot ID that the character needs to be added in</param>
    public void AddCharacterToSlot(IUnit character, int slotID)
    {
        // The slot is filled before the unit is told its slot ID; an out-of-range slotID throws
        // before the unit is touched.
        CharacterSlots[slotID].SetUnit(character);
        character.InitializeSlot(slotID);
    }

    /// <summary>
    /// Tries to cancel the swap mode of the character slots
    /// </summary>
    public void TryCancelSwapMode()
    {
        // Nothing is sent when swap mode is already off, so repeated locks queue no redundant
        // immediate actions.
        if (InSwapMode)
        {
            InSwapMode = false;
            FirstSwapSlot = -1;

            // Telling the combat queue that this event is not enqueueable, so as to process immediately when at a safe zone
        CombatManager.Instance.ProcessImmediateAction(new UpdateSlotSwapStateImmediateAction(InSwapMode, FirstSwapSlot));
        }
    }
    
    /// <summary>
    /// Tries to swap the character within the given slot with another swap-enabled character
    /// </summary>
    /// <param name="slotID">The slot ID of the character to swap</param>
    public void TrySwapCharacter(int slotID)
    {
        // The lock is enforced here rather than by button state, so any caller is blocked while
        // locked.
        if (PlayerInputLocked)
            return;
        
        // A second press always ends swap mode. Pressing the same slot again, or a slot that
        // refuses to be swapped, cancels without queuing anything.
        if (InSwapMode)
        {
            // The swap is only queued as a root action; the slots are not changed here.
            if (FirstSwapSlot != slotID && CharacterSlots[slotID].CanBeSwapped)
                CombatManager.Instance.AddRootAction(new SwapCharactersAction(FirstSwapSlot, slotID));

            InSwapMode = false;
            FirstSwapSlot = -1;

            // Telling the combat queue that this event is not enqueueable, so as to process immediately when at a safe zone
        CombatManager.Instance.ProcessImmediateAction(new UpdateSlotSwapStateImmediateAction(InSwapMode, FirstSwapSlot));
        }
        else if (CharacterSlots[slotID].CanSwap)
        {
            InSwapMode = true;
            FirstSwapSlot = slotID;

            // Telling the combat queue that this event is not enqueueable, so as to process immediately when at a safe zone
        CombatManager.Instance.ProcessImmediateAction(new UpdateSlotSwapStateImmediateAction(InSwapMode, FirstSwapSlot));
        }
    }

    /// <summary>
    /// Swaps two characters
    /// </summary>
    /// <param name="firstSlotID">The slot ID of the first character to swap</param>
    /// <param name="secondSlotID">The slot ID of the second character to swap</param>
    /// <param name="isMandatory">Whether or not the swap is mandatory</param>
    /// <returns>True if the swap was successful, false otherwise</returns>
    public bool SwapCharacters(int firstSlotID, int secondSlotID, bool isMandatory = false, SwapType swapType = SwapType.CharacterSwap)
    {
        // Two empty slots leave nothing to move. One empty side is allowed, so a unit can move
        // into an empty slot.
        if (!CharacterSlots[firstSlotID].HasUnit && !CharacterSlots[secondSlotID].HasUnit)
            return false;
        // A forced (mandatory) move asks whether the first unit CanBeSwapped, a voluntary one
        // whether it CanSwap. An empty first slot skips both checks.
        if (isMandatory && CharacterSlots[firstSlotID].HasUnit && !CharacterSlots[firstSlotID].Unit.CanBeSwapped)
            return false;
        else if (!isMandatory && CharacterSlots[firstSlotID].HasUnit && !CharacterSlots[firstSlotID].Unit.CanSwap)
            return false;
        // The second occupant must allow being swapped whether or not the move is mandatory.
        if (CharacterSlots[secondSlotID].HasUnit && !CharacterSlots[secondSlotID].CanBeSwapped)
            return false;

        // Either unit may be null here, and SetUnit(null) empties the slot.
        IUnit tempChar = CharacterSlots[firstSlotID].Unit;                          // Store the first unit
        CharacterSlots[firstSlotID].SetUnit(CharacterSlots[secondSlotID].Unit);     // Set the first unit to the second unit
        CharacterSlots[secondSlotID].SetUnit(tempChar);                             // Set the second unit to the first unit

        // Describing what UI Effects are supposed to be taking place
        int[] unitIDs = new int[] { CharacterSlots[secondSlotID].HasUnit ? CharacterSlots[secondSlotID].Unit.ID : -1, 
                                    CharacterSlots[firstSlotID].HasUnit ? CharacterSlots[firstSlotID].Unit.ID : -1 };
        // Paired by index with unitIDs: entry 0 is the unit now in secondSlotID, entry 1 the unit
        // now in firstSlotID, and -1 marks an empty side. Example: A in slot 0 and slot 2 empty,
        // swapping 0 with 2, gives unitIDs {A.ID, -1} and movedTo {2, 0}.
        int[] movedTo = new int[] { secondSlotID, firstSlotID };
        CombatManager.Instance.AddUIAction(new CharacterSlotsHaveSwappedUIAction(unitIDs, movedTo, swapType));

        // Stimulating Behaviours for Swapping
        if (CharacterSlots[secondSlotID].HasUnit)
        {
            // The unit that started the move, now in secondSlotID, gets SwapTo when voluntary and
            // SwappedTo when forced. The displaced unit below always gets SwappedTo.
            if (isMandatory)
                CharacterSlots[secondSlotID].Unit.SwappedTo(secondSlotID);
            else
                CharacterSlots[secondSlotID].Unit.SwapTo(secondSlotID);
        }
        if (CharacterSlots[firstSlotID].HasUnit)
        {
            CharacterSlots[firstSlotID].Unit.SwappedTo(firstSlotID);
        }

        return true;
    }

    /// <summary>
    /// Swaps all characters around between a given start and end slot
    /// </summary>
    /// <param name="startSlot">The inclusive start slot to start the swapping</param>
    /// <param name="endSlot">The inclusive end slot to end the swapping</param>
    /// <returns>The number of slots that were swapped</returns>
    public int MassCharacterSwapping(int startSlot, int endSlot)
    {
        int swappedCount = 0;
        // Out-of-range bounds are pulled inside the array. endSlot is clamped to at least
        // startSlot, so a reversed range collapses to one slot and returns 0. Example: with 5
        // slots, (-2, 9) becomes 0..4.
        startSlot = Mathf.Clamp(startSlot, 0, CharacterSlots.Length - 1);
        endSlot = Mathf.Clamp(endSlot, startSlot, CharacterSlots.Length - 1);

        if (startSlot == endSlot)
            return 0;
        
        List<IUnit> tempUnits = new List<IUnit>();
        List<int> tempPositions = new List<int>();

        // Collecting devices
        for (int i = startSlot; i <= endSlot; i++)
        {
            tempPositions.Add(i);

            // Empty slots go in as null, so they are shuffled along with the units and the range
            // keeps its length.
            if (!CharacterSlots[i].HasUnit)
                tempUnits.Add(null);
            else
            {
                tempUnits.Add(CharacterSlots[i].Unit);
                // Counts occupied slots in the range, not actual moves; a unit may be drawn back
                // into its own slot and still count.
                swappedCount++;
            }
        }

        // Failure, if no characters exist to swap
        if (swappedCount == 0)
            return 0;

        // Random swapping
        int slot = startSlot;
        // Each character takes exactly one slot, so k and slot advance together. unitIDs[k] and
        // movedTo[k] describe whatever lands at startSlot + k.
        int k = 0;
        int[] unitIDs = new int[tempUnits.Count];
        int[] movedTo = new int[tempUnits.Count];
        // Destinations are only collected here. SwappedTo runs after every slot has been written,
        // so each callback sees the final arrangement.
        List<int> swappedToList = new List<int>();

        // Repeating the swap until not possible any more
        while (tempUnits.Count > 0)
        {
            // Getting a randomized unit to put in the current slot
            int randomIndex = UnityEngine.Random.Range(0, tempUnits.Count);
            IUnit randomUnit = tempUnits[randomIndex];

            // Removing the randomized unit from the list of available units
            tempUnits.RemoveAt(randomIndex);
            tempPositions.RemoveAt(randomIndex);

            // Also treats a unit whose Equals(null) is true as empty. That covers a destroyed
            // Unity object still held through the interface, which the plain != null test misses.
            bool randomIsUnit = randomUnit != null && !randomUnit.Equals(null);
            CharacterSlots[slot].SetUnit(randomUnit);

            if (randomIsUnit)
            {
                swappedToList.Add(slot);
                unitIDs[k] = randomUnit.ID;
            }
            else
                unitIDs[k] = -1;

            movedTo[k] = slot;

            k++;
            slot++;
        }

        // Creating UI Events to instruct the UI how to display the swap
        CombatManager.Instance.AddUIAction(new CharacterSlotsHaveSwappedUIAction(unitIDs, movedTo, SwapType.Mass));

        // Notifying Units of the swap
        foreach (int id in swappedToList)
            CharacterSlots[id].Unit.SwappedTo(id);
        
        return swappedCount;
    }

    /// <summary>
    /// Updates the slot that the unit from the relevant slot is supposed to be using as its new vantage point
    /// </summary>
    /// <param name="slotID">The slot the vantage point should be updating to</param>
    public void UpdateEnemySlot(int slotID)
    {
        // Out-of-range IDs and empty slots are ignored silently.
        if (slotID >= EnemySlots.Length || slotID < 0)
            return;
        if (!EnemySlots[slotID].HasUnit)
            return;

        // Updating the extended slots of the unit, to make it leftwards compatible
        IUnit unit = EnemySlots[slotID].Unit;
        // Writes the unit from slotID rightwards across Size slots, so slotID is meant to be its
        // leftmost slot. Example: Size 2 at slot 3 fills 3 and 4. A span running past the array
        // end throws.
        int size = unit.Size;
        for (int i = 0; i < size; i++)
            EnemySlots[slotID + i].SetUnit(unit);
    }

    /// <summary>
    /// Adds an enemy to a given slot <br/>
    /// Once added, call <c> SetEnemyInformation </c> in <c> UIHandler </c> while providing this function the same information
    /// </summary>
    /// <param name="enemy">The enemy to add</param>
    /// <param name="slotID">The slot ID to add the enemy in to</param>
    public void AddEnemyToSlot(IUnit enemy, int slotID)
    {
        // Extending into the vantage slot points, if size is > 1
        for (int i = 0; i < enemy.Size; i++)
            EnemySlots[slotID + i].SetUnit(enemy);

        // The unit is told the leftmost slot of its span, which later origin checks compare
        // against. The span is written without any fit check: the caller must make sure
        // slotID..slotID+Size-1 is in range and free, for example through GetEnemyFitSlot or
        // IsEnemySpaceEmpty, or occupants are overwritten or an index exception is thrown.
        enemy.InitializeSlot(slotID);
    }

    /// <summary>
    /// Removes an enemy from its current slot and resets its slot information data
    /// </summary>
    /// <param name="enemy">The enemy to remove from the environment</param>
    public void RemoveEnemyFromSlot(EnemyCombat enemy)
    {
        int unitSize = enemy.Size;
        // Relies on SlotID being the unit's leftmost slot, since the clearing runs rightwards over
        // Size slots.
        int unitSlot = enemy.SlotID;

        // Removing the unit from the slots
        for (int i = 0; i < unitSize; i++)
            EnemySlots[unitSlot + i].SetUnit(null);
    }

    /// <summary>
    /// Gets an enemy slot ID where an enemy can be fitted such that the enemy slot can at least accommodate a <c> preferredSlot </c>
    /// </summary>
    /// <param name="preferredSlot">The slot that need to be accommodated</param>
    /// <param name="size">The size of the enemy to ensure is fit into the slots</param>
    /// <returns>The Slot ID of the slot where the enemy can be fitted in. Returns -1 if there aren't any slots which fit the enemy at the given criteria.</returns>
    public int GetEnemyFitSlot(int preferredSlot, int size)
    {
        // The window holds every start that would put preferredSlot inside a span of this size.
        // Example: preferred 3 and size 2 give minSlot 2 and maxSlot 4. Scanning right to left,
        // the first time size empties in a row are counted, i is the left end of that run, so the
        // rightmost fitting start wins. Size 1 returns preferredSlot only if it is free. Size 0 or
        // less gives an empty window and returns -1.
        int minSlot = preferredSlot - size + 1;
        int maxSlot = preferredSlot + size - 1;
        int emptyCount = 0;

        for (int i = maxSlot; i >= minSlot; i--)
        {
            // Indices past the array end are skipped, not counted, so a returned span never runs
            // off the end.
            if (i >= EnemySlots.Length)
                continue;
            if (i < 0)
                break;

            if (EnemySlots[i].HasUnit)
            {
                emptyCount = 0;

                // An occupied slot at i leaves only minSlot..i-1 for a run. That holds fewer than
                // size slots when i - minSlot < size, so no fit remains. Example: size 2, minSlot
                // 2, occupied at 3: only slot 2 is left, so the scan stops.
                if (i - minSlot < size)
                    break;
            }
            else
                emptyCount++;

            if (emptyCount == size)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Gets an character slot ID where an character can be fitted such that the character slot can at least accommodate a <c> preferredSlot </c>
    /// </summary>
    /// <param name="preferredSlot">The slot that need to be accommodated</param>
    /// <param name="size">The size of the character to ensure is fit into the slots</param>
    /// <returns>The Slot ID of the slot where the character can be fitted in. Returns -1 if there aren't any slots which fit the character at the given criteria.</returns>
    public int GetCharacterFitSlot(int preferredSlot, int size)
    {
        // Same right-to-left search as GetEnemyFitSlot, run over the character slots.
        int minSlot = preferredSlot - size + 1;
        int maxSlot = preferredSlot + size - 1;
        int emptyCount = 0;

        for (int i = maxSlot; i >= minSlot; i--)
        {
            if (i >= CharacterSlots.Length)
                continue;
            if (i < 0)
                break;

            if (CharacterSlots[i].HasUnit)
            {
                emptyCount = 0;

                if (i - minSlot < size)
                    break;
            }
            else
                emptyCount++;

            if (emptyCount == size)
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Checks whether or not a given enemy slot region is empty and available for summoning. <br/>
    /// If not, returns false.
    /// </summary>
    /// <param name="startSlot">The start region of the slot region</param>
    /// <param name="endSlot">The end region of the slot region</param>
    /// <returns>True if the slot region is empty, false otherwise</returns>
    public bool IsEnemySpaceEmpty(int startSlot, int endSlot)
    {
        // Both ends must be in range. If startSlot > endSlot the loop never runs and the result is
        // true.
        if (startSlot < 0 || startSlot >= EnemySlots.Length)
            return false;
        if (endSlot < 0 || endSlot >= EnemySlots.Length)
            return false;

        for (int i = startSlot; i <= endSlot; i++)
        {
            if (EnemySlots[i].HasUnit)
                return false;
        }

        return true;
    }

    /// <summary>
    /// Removes a character from its current slot
    /// </summary>
    /// <param name="character">The character to remove</param>
    public void RemoveCharacterFromSlot(CharacterCombat character)
    {
        // Clears Size slots rightwards from the character's SlotID.
        int unitSize = character.Size;
        int unitSlot = character.SlotID;

        // Removing the unit from the slots
        for (int i = 0; i < unitSize; i++)
            CharacterSlots[unitSlot + i].SetUnit(null);
    }

    /// <summary>
    /// Swaps all enemies around between a given start and end slot
    /// </summary>
    /// <param name="startSlot">The inclusive start slot to start the swapping</param>
    /// <param name="endSlot">The inclusive start slot to end the swapping</param>
    /// <returns>The number of slots that were swapped</returns>
    public int MassEnemySwapping(int startSlot, int endSlot)
    {
        int swappedCount = 0;
        // Clamped the same way as MassCharacterSwapping; a reversed or single-slot range returns
        // 0.
        startSlot = Mathf.Clamp(startSlot, 0, EnemySlots.Length - 1);
        endSlot = Mathf.Clamp(endSlot, startSlot, EnemySlots.Length - 1);

        if (startSlot == endSlot)
            return 0;

        // Updating the start and end slots so that unit swap does not break the algorithm
        if (EnemySlots[startSlot].HasUnit)
            startSlot = EnemySlots[startSlot].Unit.SlotID;
        if (EnemySlots[endSlot].HasUnit)
            endSlot = EnemySlots[endSlot].Unit.SlotID + EnemySlots[endSlot].Unit.Size - 1;

        List<IUnit> tempUnits = new List<IUnit>();

        // Collecting devices
        for (int i = startSlot; i <= endSlot; i++)
        {
            // Each empty slot becomes a null item one slot wide. Extension slots, where
            // Unit.SlotID != i, add nothing, so each unit is collected once at its origin.
            if (!EnemySlots[i].HasUnit)
                tempUnits.Add(null);
            else if (EnemySlots[i].Unit.SlotID == i)
            {
                // One unit that refuses either kind of swap aborts the whole shuffle with 0,
                // before any slot has changed.
                if (!EnemySlots[i].Unit.CanSwap)
                    return 0;
                if (!EnemySlots[i].Unit.CanBeSwapped)
                    return 0;

                tempUnits.Add(EnemySlots[i].Unit);
                swappedCount++;
            }
        }

        // Failure, if no enemies exist to swap
        if (swappedCount == 0)
            return 0;

        // Random swapping
        int slot = startSlot;
        // Items are placed left to right, and slot advances by each item's width. The spans
        // therefore stay contiguous and exactly refill the original range. Example: range 2..5
        // holding A (Size 2 at 2), an empty 4 and B at 5 gives items {A, null, B}, width 4 in any
        // order.
        int k = 0;

        // Collecting arrays to send to the UI Action
        int[] unitIDs = new int[tempUnits.Count];
        int[] movedTo = new int[tempUnits.Count];

        // To store the slots that accommodate a unit
        List<int> swapSlotList = new List<int>();

        // Repeating the swap until not possible any more
        while (tempUnits.Count > 0)
        {
            // Getting a randomized unit to put in the current slot
            int randomIndex = UnityEngine.Random.Range(0, tempUnits.Count);
            IUnit randomUnit = tempUnits[randomIndex];

            // Removing the randomized unit from the list of available units
            tempUnits.RemoveAt(randomIndex);

            bool randomIsUnit = randomUnit != null && !randomUnit.Equals(null);
            // An empty item takes one slot.
            int randomSize = randomIsUnit ? randomUnit.Size : 1;
            
            // Swapping units in the vantage points
            for (int i = 0; i < randomSize; i++)
                EnemySlots[slot + i].SetUnit(randomUnit);
            
            if (randomIsUnit)
            {
                // Records the unit's new leftmost slot. SwappedTo runs only after every span is
                // written, so no unit is told its position while others are still being moved.
                swapSlotList.Add(slot);
                unitIDs[k] = randomUnit.ID;
            }
            else
                unitIDs[k] = -1;

            movedTo[k] = slot;

            k++;
            slot += randomSize;
        }

        // Creating UI Events to instruct how the swap should take place in UI
        CombatManager.Instance.AddUIAction(new EnemySlotsHaveSwappedUIAction(unitIDs, movedTo, SwapType.Mass));

        // Sending out swaps to notify each unit where they are supposed to go nect
        foreach (int id in swapSlotList)
            EnemySlots[id].Unit.SwappedTo(id);

        return swappedCount;
    }

    /// <summary>
    /// Swaps two enemies in given slot regions.
    /// </summary>
    /// <param name="firstEnemy">The slot_ID of the first enemy to swap</param>
    /// <param name="firstEnemySwap">The slot where the first enemy needs to go following its swap</param>
    /// <param name="secondEnemy">The slot_ID of the second enemy to swap</param>
    /// <param name="secondEnemySwap">The slot where the second enemy needs to go following its swap</param>
    /// <param name="isMandatory">True if this swap does not listen to Can-Be-Swapped checks, false otherwise</param>
    /// <returns>True if the swap is successful, false otherwise </returns>
    public bool SwapEnemies(int firstEnemy, int firstEnemySwap, int secondEnemy, int secondEnemySwap, bool isMandatory = false, SwapType swapType = SwapType.EnemySwap)
    {
        // The first slot must hold a unit; the second may be empty.
        if (!EnemySlots[firstEnemy].HasUnit)
            return false;

        IUnit firstEnemyUnit = EnemySlots[firstEnemy].Unit;
        IUnit secondEnemyUnit = EnemySlots[secondEnemy].Unit;

        // Both IDs inside one multi-slot unit means a plain move of that unit, so the second side
        // is treated as empty.
        if (firstEnemyUnit == secondEnemyUnit)
            secondEnemyUnit = null;

        // Forced moves check CanBeSwapped and voluntary ones CanSwap, on the first unit only; the
        // second unit must always allow being swapped.
        if (isMandatory && !firstEnemyUnit.CanBeSwapped)
            return false;
        else if (!isMandatory && !firstEnemyUnit.CanSwap)
            return false;

        if (secondEnemyUnit != null && !secondEnemyUnit.Equals(null) && !secondEnemyUnit.CanBeSwapped)
            return false;
        
        int firstUnitSize;
        // An empty second side is one slot wide.
        int secondUnitSize = 1;
        
        firstUnitSize = firstEnemyUnit.Size;

        if (secondEnemyUnit != null && !secondEnemyUnit.Equals(null))
            secondUnitSize = secondEnemyUnit.Size;

        // All old spans are cleared before any new span is written. If the spans overlap, clearing
        // after writing could wipe a unit's new position. Clearing runs rightwards from firstEnemy
        // and secondEnemy.
        for (int i = 0; i < firstUnitSize; i++)
            EnemySlots[firstEnemy + i].SetUnit(null);
        for (int i = 0; i < secondUnitSize; i++)
            EnemySlots[secondEnemy + i].SetUnit(null);

        for (int i = 0; i < firstUnitSize; i++)
            EnemySlots[firstEnemySwap + i].SetUnit(firstEnemyUnit);
        for (int i = 0; i < secondUnitSize; i++)
            EnemySlots[secondEnemySwap + i].SetUnit(secondEnemyUnit);

        // Describing the UI Effects behind the swap
        int[] unitIDs = new int[] { firstEnemyUnit.ID, secondEnemyUnit != null && !secondEnemyUnit.Equals(null) ? secondEnemyUnit.ID : -1 };
        // Paired by index with unitIDs. Example: A moving to 4 and an empty side to 2 gives
        // unitIDs {A.ID, -1} and movedTo {4, 2}.
        int[] movedTo = new int[] { firstEnemySwap, secondEnemySwap };
        CombatManager.Instance.AddUIAction(new EnemySlotsHaveSwappedUIAction(unitIDs, movedTo, swapType));

        // The initiating unit gets SwapTo only when voluntary. The other unit always gets
        // SwappedTo.
        if (isMandatory)
            firstEnemyUnit.SwappedTo(firstEnemySwap);
        else
            firstEnemyUnit.SwapTo(firstEnemySwap);
        
        if (secondEnemyUnit != null && !secondEnemyUnit.Equals(null))
            secondEnemyUnit.SwappedTo(secondEnemySwap);

        return true;
    }

    /// <summary>
    /// Verifies whether or not a enemy can move to another slot
    /// </summary>
    /// <param name="slotID">The enemy that needs to be verified</param>
    /// <param name="targetSlot">The slot the enemy unit is supposed to move to</param>
    /// <returns>True if the enemy can move to the given slot, false otherwise</returns>
    public bool CanEnemyMove(int slotID, int targetSlot)
    {
        // Moving to its own slot does not count as a move.
        if (slotID == targetSlot)
            return false;

        // slotID must hold a unit, since its Size is read without a HasUnit check.
        int size = EnemySlots[slotID].Unit.Size;
        for (int i = 0; i < size; i++)
        {
            if (targetSlot + i >= EnemySlots.Length)
                return false;
            // Slots held by the moving unit itself count as free, so it may shift into a span that
            // overlaps its current one. Example: Size 2 in 1-2 moving to 2 checks slot 2 (itself)
            // and slot 3.
            if (EnemySlots[targetSlot + i].HasUnit && EnemySlots[targetSlot + i].Unit != EnemySlots[slotID].Unit)
                return false;
        }
        
        return true;
    }

    /// <summary>
    /// Verifies whether or not two enemies can be swapped
    /// </summary>
    /// <param name="firstSlotID">The enemy that needs to be verified for swapping</param>
    /// <param name="secondSlotID">The other enemy that needs to be verified for swapping</param>
    /// <param name="firstSlotSwap">The slot ID that the first unit is supposed to swap to if swap is possible</param>
    /// <param name="secondSlotSwap">The slot ID that the second unit is supposed to swap to if swap is possible</param>
    /// <returns>True if the enemies can swap, false otherwise</returns>
    public bool CanEnemiesSwap(int firstSlotID, int secondSlotID, out int firstSlotSwap, out int secondSlotSwap)
    {
        // Both outs stay -1 on every failing path.
        firstSlotSwap = -1;
        secondSlotSwap = -1;

        if (firstSlotID < 0 || firstSlotID >= EnemySlots.Length || secondSlotID < 0 || secondSlotID >= EnemySlots.Length)
            return false;
        if (firstSlotID == secondSlotID)
            return false;

        // The same enemy is checked, which is occupying multiple slots
        if (EnemySlots[firstSlotID].HasUnit && EnemySlots[firstSlotID].Unit == EnemySlots[secondSlotID].Unit)
        {
            // Checked from the lower index towards the higher one. On success the outs just
            // exchange the two IDs.
            bool result = firstSlotID < secondSlotID ? CanEnemyMove(firstSlotID, secondSlotID) : CanEnemyMove(secondSlotID, firstSlotID);

            if (result)
            {
                firstSlotSwap = secondSlotID;
                secondSlotSwap = firstSlotID;
            }

            return result;
        }

        // Getting the origin point for each unit
        if (EnemySlots[firstSlotID].HasUnit)
            firstSlotID = EnemySlots[firstSlotID].Unit.SlotID;
        if (EnemySlots[secondSlotID].HasUnit)
            secondSlotID = EnemySlots[secondSlotID].Unit.SlotID;

        // An empty side counts as a one-slot unit.
        int firstUnitSize = EnemySlots[firstSlotID].HasUnit ? EnemySlots[firstSlotID].Unit.Size : 1;
        int secondUnitSize = EnemySlots[secondSlotID].HasUnit ? EnemySlots[secondSlotID].Unit.Size : 1;

        // Units are of the same size, simple swap
        if (firstUnitSize == secondUnitSize)
        {
            // Equal widths simply exchange origins. Example: two Size 2 units at 0 and 2 go to 2
            // and 0.
            firstSlotSwap = secondSlotID;
            secondSlotSwap = firstSlotID;
            return true;
        }

        // First slot is bigger than the second
        if (firstUnitSize > secondUnitSize)
        {
            // First slot is to the left of the second slot
            if (firstSlotID < secondSlotID)
            {
                // The big unit first tries to end where the small one ended. Example: big Size 3
                // in 0-2, small Size 1 at 3: big goes to 1-3 and small to 0. The fallback starts
                // big at the small one's origin instead.
                firstSlotSwap = GetSlotIDLeft(firstSlotID, firstUnitSize, secondSlotID, secondUnitSize);

                // Fallback in case the access did not work (e.g. the reason why left check failed was due to a unit, who is currently located to its left)
                if (firstSlotSwap == -1)
                    firstSlotSwap = GetSlotIDRight(firstSlotID, firstUnitSize, secondSlotID, secondUnitSize);

                secondSlotSwap = firstSlotID;
            }
            else
            {
                // Mirror case. Example: big Size 3 in 3-5, small at 2: big goes to 2-4, and small
                // goes to 5, big's old right edge.
                firstSlotSwap = GetSlotIDRight(firstSlotID, firstUnitSize, secondSlotID, secondUnitSize);

                // Fallback in case the access did not work
                if (firstSlotSwap == -1)
                    firstSlotSwap = GetSlotIDLeft(firstSlotID, firstUnitSize, secondSlotID, secondUnitSize);

                secondSlotSwap = firstSlotID + firstUnitSize - 1;
            }
        }
        else
        {
            // Same two placements with the roles reversed, because here the second unit is the
            // bigger one.
            if (secondSlotID < firstSlotID)
            {
                // Verifying whether or not the bigger unit can be maneuvered to fit into its next slot

                secondSlotSwap = GetSlotIDLeft(secondSlotID, secondUnitSize, firstSlotID, firstUnitSize);

                // Fallback in case the access did not work
                if (secondSlotSwap == -1)
                    secondSlotSwap = GetSlotIDRight(secondSlotID, secondUnitSize, firstSlotID, firstUnitSize);

                firstSlotSwap = secondSlotID;
            }
            else
            {
                // Verifying whether or not the bigger unit can be maneuvered to fit into its next slot

                secondSlotSwap = GetSlotIDRight(secondSlotID, secondUnitSize, firstSlotID, firstUnitSize);

                // Fallback in case the access did not work
                if (secondSlotSwap == -1)
                    secondSlotSwap = GetSlotIDLeft(secondSlotID, secondUnitSize, firstSlotID, firstUnitSize);

                firstSlotSwap = secondSlotID + secondUnitSize - 1;
            }
        }

        // Invalid parameters
        if (firstSlotSwap != -1 && secondSlotSwap != -1)
            return true;
            
        firstSlotSwap = -1;
        secondSlotSwap = -1;
        return false;  
    }

    /// <summary>
    /// Gets the origin point of the smaller unit to ensure itself does not intersect with the bigger slot
    /// </summary>
    /// <param name="bigSlot">The origin slot of the bigger unit</param>
    /// <param name="bigSize">The size of the bigger unit</param>
    /// <param name="smallSlot">The origin slot of the smaller unit</param>
    /// <param name="smallSize">The size of the smaller unit</param>
    /// <returns>Returns a proper integer if the fit is possible within boundaries, returns -1 otherwise</returns>
    private int GetSlotIDLeft(int bigSlot, int bigSize, int smallSlot, int smallSize)
    {
        // Walks left from the small unit's origin, one step per extra slot the big unit needs.
        // Each slot must be in range and empty or already the big unit's.
        int a, bigFinalUnitSlot = bigSlot + bigSize - 1, smallFinalUnitSlot = smallSlot + smallSize - 1;
        for (int i = 1; i <= bigSize - smallSize; i++)
        {
            a = smallSlot - i;
            if (a < 0)
                return -1;

            if (EnemySlots[a].HasUnit && EnemySlots[a].Unit != EnemySlots[bigSlot].Unit)
                return -1;

            if (a + bigSize <= smallFinalUnitSlot && !(bigSlot > a || bigFinalUnitSlot < a))
                break;
        }
        
        // Returns the origin that lines the big unit's right edge up with the small unit's old
        // right edge. Example: small Size 1 at 3 and big Size 3 give 1, so the big unit takes 1-3.
        return smallSlot + smallSize - bigSize;
    }

    /// <summary>
    /// Gets the origin point of the smaller unit to ensure itself does not intersect with the bigger slot
    /// </summary>
    /// <param name="bigSlot">The origin slot of the bigger unit</param>
    /// <param name="bigSize">The size of the bigger unit</param>
    /// <param name="smallSlot">The origin slot of the smaller unit</param>
    /// <param name="smallSize">The size of the smaller unit</param>
    /// <returns>Returns a proper integer if the fit is possible within boundaries, returns -1 otherwise</returns>
    private int GetSlotIDRight(int bigSlot, int bigSize, int smallSlot, int smallSize)
    {
        // Walks right from the small unit's right edge, one step per extra slot the big unit
        // needs, with the same emptiness test as GetSlotIDLeft.
        int totalSlots = EnemySlots.Length, a, bigFinalUnitSlot = bigSlot + bigSize - 1, smallFinalUnitSlot = smallSlot + smallSize - 1;
        for (int i = 1; i <= bigSize - smallSize; i++)
        {
            a = smallFinalUnitSlot + i;
            if (a >= totalSlots)
                return -1;

            if (EnemySlots[a].HasUnit && EnemySlots[a].Unit != EnemySlots[bigSlot].Unit)
                return -1;

            if (!(bigSlot > a || bigFinalUnitSlot < a))
                break;
        }

        // The big unit starts where the small one started and extends rightwards. Example: small
        // at 3 and big Size 3 give 3-5.
        return smallSlot;
    }

    // RETRIEVAL
    #region Retrieval of slot reference

    /// <summary>
    /// Gets a playable unit target of the same color with a direction bias (-X for left, +X for right, 0 for generic)
    /// </summary>
    /// <param name="originSlotID">The ID of the origin slot</param>
    /// <param name="isOriginCharacter">Whether or not the origin slot is a character slot</param>
    /// <param name="targetDirection">X to look to (-1 for left, +1 for right, 0 for generic)</param>
    /// <returns>A <c>TargetSlotInfo</c> instance containing information related to the target slot</returns>
    public TargetSlotInfo GetAllySlotTarget(int originSlotID, int targetDirection, bool isOriginCharacter)
    {
        // Character origins are used as they are. An enemy looking right starts from its rightmost
        // slot, so +1 reaches the first slot past its own span. Example: Size 2 enemy at 3 with +1
        // targets 5, not its own slot 4.
        if (isOriginCharacter)
            return GetCharacterTargetSlot(originSlotID, targetDirection);
        
        // To accommodate the direction towards rightward point
        if (targetDirection > 0)
        {
            int size = 1;
            if (EnemySlots[originSlotID].HasUnit)
                size = EnemySlots[originSlotID].Unit.Size;

            // An empty origin counts as width 1.
            return GetEnemyTargetSlot(originSlotID + size - 1, targetDirection);
        }
        else
            return GetEnemyTargetSlot(originSlotID, targetDirection);
    }

    /// <summary>
    /// Gets a playable unit target of the opposite color with a direction bias (-X for left, +X for right, 0 for generic)
    /// </summary>
    /// <param name="originSlotID">The ID of the origin slot</param>
    /// <param name="isOriginCharacter">Whether or not the origin slot is a character slot</param>
    /// <param name="targetDirection">X to look to (-1 for left, +1 for right, 0 for generic)</param>
    /// <returns>A <c>TargetSlotInfo</c> instance containing information related to the target slot</returns>
    public TargetSlotInfo GetOpponentSlotTarget(int originSlotID, int targetDirection, bool isOriginCharacter)
    {
        if (isOriginCharacter)
            return GetEnemyTargetSlot(originSlotID, targetDirection);

        // To accommodate the direction towards rightward point
        if (targetDirection > 0)
        {
            int size = 1;
            if (EnemySlots[originSlotID].HasUnit)
                size = EnemySlots[originSlotID].Unit.Size;

            // The enemy's right edge is carried across to the character side, so +1 lands just
            // past the column the enemy covers.
            return GetCharacterTargetSlot(originSlotID + size - 1, targetDirection);
        }
        else
            return GetCharacterTargetSlot(originSlotID, targetDirection);
    }

    /// <summary>
    /// Gets all opponent slot targets of the front-most type which can be aimed.
    /// </summary>
    /// <param name="originSlotID">The ID of the origin slot</param>
    /// <param name="isOriginCharacter">Whether or not the origin slot is a character slot</param>
    /// <returns>An array of <c>TargetSlotInfo</c> array instances containing information related to the target slots</returns>
    public List<TargetSlotInfo> GetFrontOpponentSlotTargets(int originSlotID, bool isOriginCharacter)
    {
        List<TargetSlotInfo> targetSlots = new List<TargetSlotInfo>();
        TargetSlotInfo target;

        if (isOriginCharacter)
        {
            // A character faces only the enemy slot at its own index, which may be an extension
            // slot of a larger enemy.
            target = GetEnemyTargetSlot(originSlotID, 0);
            if (target != null)
                targetSlots.Add(target);
        }
        else
        {
            int size = 1;
            if (EnemySlots[originSlotID].HasUnit)
                size = EnemySlots[originSlotID].Unit.Size;
            
            for (int i = 0; i < size; i++)
            {
                // An enemy faces one character slot per slot it covers. Example: Size 3 at 1 gives
                // character slots 1, 2 and 3; indices past the end return null and are skipped.
                target = GetCharacterTargetSlot(originSlotID, i);
                if (target != null)
                    targetSlots.Add(target);
            }
        }

        return targetSlots;
    }

    /// <summary>
    /// Gets all allies of the given side the offending unit is on
    /// </summary>
    /// <param name="originSlotID">The ID of the origin slot</param>
    /// <param name="isOriginCharacter">Whether or not the origin slot is a character slot</param>
    /// <returns>An array of <c>TargetSlotInfo</c> array instances containing information related to the target slots</returns>
    public List<TargetSlotInfo> GetAllSelfSlots(int originSlotID, bool isOriginCharacter)
    {
        List<TargetSlotInfo> targetSlots = new List<TargetSlotInfo>();
        TargetSlotInfo target;

        if (isOriginCharacter)
        {
            target = GetCharacterTargetSlot(originSlotID, 0);
            if (target != null)
                targetSlots.Add(target);
        }
        else
        {
            int size = 1;
            if (EnemySlots[originSlotID].HasUnit)
                size = EnemySlots[originSlotID].Unit.Size;
            
            for (int i = 0; i < size; i++)
            {
                // An enemy returns each slot it covers, so a multi-slot enemy yields several
                // entries.
                target = GetEnemyTargetSlot(originSlotID, i);
                if (target != null)
                    targetSlots.Add(target);
            }
        }

        return targetSlots;
    }

    /// <summary>
    /// Gets all the unit targets that are possible for spells that aim a generic region, on both the Character and Enemy sides. <br/>
    /// Assumes that the requirement is to aim non-AoE units
    /// </summary>
    /// <returns>An array of <c>TargetSlotInfo</c> instances</returns>
    public TargetSlotInfo[] GetAllUnitTargets()
    {
        List<TargetSlotInfo> targetSlots = new List<TargetSlotInfo>();

        foreach (CombatSlot slot in CharacterSlots)
        {
            if (slot.HasUnit)
                targetSlots.Add(slot.TargetSlotInformation);
        }

        // Enemies are taken only at their origin slot, so each multi-slot enemy appears once.
        for (int i = 0; i < EnemySlots.Length; i++)
        {
            if (EnemySlots[i].HasUnit && EnemySlots[i].Unit.SlotID == i)
                targetSlots.Add(EnemySlots[i].TargetSlotInformation);
        }

        return targetSlots.ToArray();
    }

    /// <summary>
    /// Gets all the unit targets that are possible for spells that aim a generic region, with the option between Character vs Enemy. <br/>
    /// Assumes that the requirement is to aim AoE units
    /// </summary>
    /// <param name="getCharacters">True if searching for Player characters, false otherwise</param>
    /// <param name="getAllUnitSlots">True if need to get all the units in the target slot area, false if only the vantage slot is required</param> 
    /// <returns>An array of <c>TargetSlotInfo</c> instances</returns>
    public TargetSlotInfo[] GetAllUnitTargetSlots(bool getCharacters, bool getAllUnitSlots, int ignoreCastSlot = -1)
    {
        List<TargetSlotInfo> targetSlots = new List<TargetSlotInfo>();

        if (getCharacters)
        {
            foreach (CombatSlot slot in CharacterSlots)
            {
                // The caster is excluded by its unit's SlotID, so every slot it covers is dropped.
                // The default -1 excludes nothing, since slot IDs here are array indices.
                if (slot.HasUnit && slot.Unit.SlotID != ignoreCastSlot)
                    targetSlots.Add(slot.TargetSlotInformation);
            }
        }
        else
        {
            for (int i = 0; i < EnemySlots.Length; i++)
            {
                // True returns every covered slot of each enemy; false only its origin slot.
                if (getAllUnitSlots)
                {
                    if (EnemySlots[i].HasUnit && EnemySlots[i].Unit.SlotID != ignoreCastSlot)
                        targetSlots.Add(EnemySlots[i].TargetSlotInformation);
                }
                else
                {
                    if (EnemySlots[i].HasUnit && EnemySlots[i].Unit.SlotID == i && EnemySlots[i].Unit.SlotID != ignoreCastSlot)
                        targetSlots.Add(EnemySlots[i].TargetSlotInformation);
                }
            }
        }

        return targetSlots.ToArray();
    }

    /// <summary>
    /// Gets the unit at the given target slot, or null if unit not found
    /// </summary>
    /// <param name="targetSlot">The slot to search</param>
    /// <param name="isOriginCharacter">Whether or not the slot is the same party as the unit</param>
    /// <returns></returns>
    public TargetSlotInfo GetGenericAllySlotTarget(int targetSlot, bool isOriginCharacter)
    {
        if (isOriginCharacter)
            return GetCharacterTargetSlot(targetSlot, 0);
        else
            return GetEnemyTargetSlot(targetSlot, 0);
    }

    /// <summary>
    /// Gets the unit at the given target slot, or null if unit not found
    /// </summary>
    /// <param name="targetSlot">The slot to search</param>
    /// <param name="isOriginCharacter">Whether or not the slot is the same party as the unit</param>
    public TargetSlotInfo GetGenericOpponentSlotTarget(int targetSlot, bool isOriginCharacter)
    {
        if (isOriginCharacter)
            return GetEnemyTargetSlot(targetSlot, 0);
        else
            return GetCharacterTargetSlot(targetSlot, 0);
    }

    #endregion

    // Retrieval Helpers
    #region Targetting Sides

    private TargetSlotInfo GetCharacterTargetSlot(int originSlotID, int targetDirection)
    {
        // Returns the slot's info even when it is empty. Null means only that the index is out of
        // range, so occupancy must be checked through HasUnit.
        int targetSlotID = originSlotID + targetDirection;
        if (targetSlotID < 0 || targetSlotID >= CharacterSlots.Length)
            return null;
        else
            return CharacterSlots[targetSlotID].TargetSlotInformation;
    }

    private TargetSlotInfo GetEnemyTargetSlot(int originSlotID, int targetDirection)
    {
        int targetSlotID = originSlotID + targetDirection;
        if (targetSlotID < 0 || targetSlotID >= EnemySlots.Length)
            return null;
        else
            return EnemySlots[targetSlotID].TargetSlotInformation;
    }
    #endregion

    // Role-Specific Behaviours
    #region Behaviours Over Time

    /// <summary>
    /// Calls the TurnStart method for each character slot
    /// </summary>
    public void CharacterSlotTurnStart()
    {
        for (int i = 0; i < CharacterSlots.Length; i++)
            CharacterSlots[i].TurnStart();
    }

    /// <summary>
    /// Calls the TurnStart method for each enemy slot
    /// </summary>
    public void EnemySlotTurnStart()
    {
        for (int i = 0; i < EnemySlots.Length; i++)
            EnemySlots[i].TurnStart();
    }

    public void CharacterSlotTurnEnd()
    {
        for (int i = 0; i < CharacterSlots.Length; i++)
            CharacterSlots[i].TurnEnd();
    }

    public void EnemySlotTurnEnd()
    {
        for (int i = 0; i < EnemySlots.Length; i++)
            EnemySlots[i].TurnEnd();
    }

    #endregion

    // Functional Behaviours
    #region Status Effect Applications

    /// <summary>
    /// Applies a slot status effect for the given slot region
    /// </summary>
    /// <param name="slotID">The start region of the slot to extend into for effect application</param>
    /// <param name="isCharacterSlot">True to apply the effect to a character slot, false otherwise</param>
    /// <param name="amount">The amount of status effect to apply</param>
    /// <param name="effect">The effect in itself</param>
    /// <param name="sizeExtension">The size of the region onto which the effect needs to be applied</param>
    /// <returns>True if the effect application was successful, false otherwise</returns>
    public bool ApplySlotStatusEffect(int slotID, bool isCharacterSlot, int amount, ISlotStatusEffect effect, int sizeExtension = 1)
    {
        // Reports only the last slot processed. It is false when sizeExtension is 0 or less or
        // slotID is already past the end.
        bool result = false;

        if (isCharacterSlot)
        {
            for (int i = 0; i < sizeExtension; i++)
            {
                if (slotID + i >= CharacterSlots.Length)
                    break;

                // Each slot gets its own DeepCopy of the effect, tagged with that slot's index,
                // rather than one shared instance.
                result = CharacterSlots[slotID + i].ApplySlotStatusEffect(effect.DeepCopy(slotID + i), amount);
            }
        }
        else
        {
            for (int i = 0; i < sizeExtension; i++)
            {
                if (slotID + i >= EnemySlots.Length)
                    break;

                result = EnemySlots[slotID + i].ApplySlotStatusEffect(effect.DeepCopy(slotID + i), amount);
            }
        }

        return result;
    }

    /// <summary>
    /// Attempts to remove a restrictor of a given type from the given slot along a size extension
    /// </summary>
    /// <param name="slotID">The start region of the slot to extend into for effect application</param>
    /// <param name="isCharacterSlot">True to apply the effect to a character slot, false otherwise</param>
    /// <param name="type">The type of restrictor to remove</param>
    /// <param name="sizeExtension">The size of the region onto which the effect needs to be applied</param>
    /// <returns>True if the remove successful, false otherwise</returns>
    public bool DettachSlotStatusRestrictor(int slotID, bool isCharacterSlot, SlotStatusEffectType type, int sizeExtension = 1)
    {
        // Like ApplySlotStatusEffect, the result reflects only the last slot reached.
        bool result = false;

        if (isCharacterSlot)
        {
            for (int i = 0; i < sizeExtension; i++)
            {
                if (slotID + i >= CharacterSlots.Length)
                    break;

                result = CharacterSlots[slotID + i].DettachSlotStatusRestrictor(type);
            }
        }
        else
        {
            for (int i = 0; i < sizeExtension; i++)
            {
                if (slotID + i >= EnemySlots.Length)
                    break;

                result = EnemySlots[slotID + i].DettachSlotStatusRestrictor(type);
            }
        }

        return result;
    }

    /// <summary>
    /// Increases or decreases the status effect amounts collectively
    /// </summary>
    /// <param name="slotID">The ID of the slot to accumulate from</param>
    /// <param name="isCharacter">Whether the slot is a character slot, or enemy slot (True if character slot)</param>
    /// <param name="amount">The amount to increase or decrease the status effects collectively by</param>
    /// <param name="increasePositives">True if positive effects need to increase, false if negative effects need to increase</param>
    /// <returns>The amount that has been used for such increase/decrease</returns>
    public int IncreaseStatusEffects(int slotID, bool isCharacterSlot, int amount, bool increasePositives)
    {
        // Only one slot is touched, so this is that slot's reported amount, or 0 when slotID is
        // past the end.
        int useAmount = 0;

        if (isCharacterSlot)
        {
            if (slotID < CharacterSlots.Length)
                useAmount += CharacterSlots[slotID].IncreaseStatusEffects(amount, increasePositives);
        }
        else if (slotID < EnemySlots.Length)
            useAmount += EnemySlots[slotID].IncreaseStatusEffects(amount, increasePositives);

        return useAmount;
    }

    /// <summary>
    /// Checks whether or not the slot contains a type of slot status effect
    /// </summary>
    /// <param name="slotID">The ID of the slot to check from</param>
    /// <param name="isCharacterSlot">True if the given slot is a charac ter slot, false otherwise</param>
    /// <param name="type">The type of status effect to search for</param>
    /// <returns>True if a status effect of the given type exists, false otherwise</returns>
    public bool SlotContainsSlotStatusEffect(int slotID, bool isCharacterSlot, SlotStatusEffectType type)
    {
        if (isCharacterSlot)
        {
            if (slotID < CharacterSlots.Length)
                return CharacterSlots[slotID].ContainsStatusEffect(type);
        }
        else if (slotID < EnemySlots.Length)
            return EnemySlots[slotID].ContainsStatusEffect(type);

        // Also reached when slotID is past the end of the chosen side.
        return false;
    }
    #endregion
}
