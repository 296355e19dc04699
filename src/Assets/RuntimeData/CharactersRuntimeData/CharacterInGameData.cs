/*
 * Tracks one character's changing state during a run: the slots it occupies, its rank, its two
 * chosen abilities, its attached wearable and its current health. Max health is recomputed on
 * every read from the character's per-rank health plus the wearable's health modifier, so
 * attaching a wearable, detaching one or ranking up changes it. SetAttachedItem re-clamps current
 * health once the wearable changes. Slot values start at -1 to mean unassigned. Of the three
 * constructors, only the one taking a CharacterInGameDataSO attaches a wearable and sets the party
 * slot.
 */
using UnityEngine;

public class CharacterInGameData : IMinimalCharacterInfo
{
    public CharacterSO Character { get; }
    public int CharacterSlot { get; private set; } = -1;
    public int PartySlot { get; private set; } = -1;
    public int ItemSlot { get; private set; } = -1;

    public bool IsMainCharacter { get; }

    public BaseWearableSO AttachedItem { get; private set; }
    public WearableStaticModifiers WearableModifiers { get; }

    public int Rank { get; private set; }
    public int FirstAbility { get; private set; }
    public int SecondAbility { get; private set; }

    public int CurrentHealth { get; private set; }

    public int MaxHealth
    {
        get
        {
            int maxHealth = Character.GetMaxHealth(Rank);
            // The floor keeps max health at 1 or more even when a wearable's modifier is negative:
            // a base of 5 with a modifier of -8 gives -3, which is raised to 1.
            maxHealth = Mathf.Max(1, WearableModifiers.MaximumHealthModifier + maxHealth);
            return maxHealth;
        }
    }

    public ManaColorSO HealthColor
    {
        get
        {
            // If the wearable supplies no health colour, the character's own colour is used.
            if (!WearableModifiers.HasHealthColorModifier)
            {
                return Character.healthColor;
            }
            return WearableModifiers.HealthColorModifier;
        }
    }

    /// <summary>
    /// A wearable counts as absent both for a null reference and for an object whose Equals(null)
    /// returns true.
    /// </summary>
    public bool HasWearable => (AttachedItem != null) && (!AttachedItem.Equals(null));

    public bool IsInParty => PartySlot >= 0;
    /// <summary>
    /// Valid ranks are indices 0 to rankedData.Length - 1, so with 3 entries rank 2 has no next
    /// rank.
    /// </summary>
    public bool HasNextRank => Rank < Character.rankedData.Length - 1;

    public int MaxRank => Character.rankedData.Length-1;
    /// <summary>
    /// At max rank NextRank equals Rank, so the next-rank health values then equal the current
    /// ones.
    /// </summary>
    public int NextRank => HasNextRank? Rank + 1 : Rank;

    public int NextRankMaxHealth
    {
        get
        {
            int maxHealth = Character.GetMaxHealth(NextRank);
            maxHealth = Mathf.Max(1, WearableModifiers.MaximumHealthModifier + maxHealth);
            return maxHealth;
        }
    }

    public int NextRankCurrentHealth
    {
        get
        {
            // A character at 0 health stays at 0 across a rank up. Otherwise the base max-health
            // gain between the two ranks is added and the result is not clamped. For example, 7
            // health with rank maxima of 10 and 14 gives 11.
            if (CurrentHealth<=0)
            {
                return 0;
            }
            return CurrentHealth + (Character.GetMaxHealth(NextRank) - Character.GetMaxHealth(Rank));
        }
    }

    /// <summary>
    /// Rank is not clamped here, so an index outside rankedData fails. Health starts at the rank's
    /// raw health with no modifiers, and PartySlot stays -1.
    /// </summary>
    public CharacterInGameData(CharacterSO character, int characterSlot, int rank, int firstAbility, int secondAbility, bool isMain = false)
    {
        IsMainCharacter = isMain;
        Character = character;
        CharacterSlot = characterSlot;
        Rank = rank;
        FirstAbility = firstAbility;
        SecondAbility = secondAbility;
        CurrentHealth = character.rankedData[Rank].health;
        WearableModifiers = new WearableStaticModifiers();
    }

    public CharacterInGameData(CharacterSO character, int characterSlot, CharacterSaveData data)
    {
        Character = character;
        CharacterSlot = characterSlot;
        IsMainCharacter = data.isMainCharacter;
        // An out-of-range saved rank is clamped, so a saved 5 with 3 ranks becomes 2. Health
        // restarts at that rank's full base value rather than any saved amount.
        Rank = Mathf.Clamp(data.rank, 0, character.rankedData.Length - 1);
        FirstAbility = data.firstAbility;
        SecondAbility = data.secondAbility;
        CurrentHealth = character.rankedData[Rank].health;
        WearableModifiers = new WearableStaticModifiers();
    }

    /// <summary>
    /// CharacterSlot stays -1 on this path. The wearable is attached before health is read, so
    /// MaxHealth already includes its modifier.
    /// </summary>
    public CharacterInGameData(CharacterInGameDataSO data) 
    {
        Character = data.Character;
        Rank = data.rank;
        FirstAbility = data.firstAbility;
        SecondAbility = data.secondAbility;
        PartySlot = data.combatSlot;

        WearableModifiers = new WearableStaticModifiers();
        AttachedItem = data.Wearable;
        if(HasWearable)
        {
            AttachedItem.OnCharacterAttached(WearableModifiers, Character, Rank);
        }

        int maxHealth = MaxHealth;
        // When stored health is used, it is clamped into 1..MaxHealth. A stored 0 becomes 1, and a
        // stored 50 against a maximum of 20 becomes 20. Otherwise the character starts at full
        // health.
        if (data.useCurrentHealth)
        {
            maxHealth = Mathf.Min(data.currentHealth, maxHealth);
            maxHealth = Mathf.Max(1, maxHealth);
        }

        CurrentHealth = maxHealth;
    }

    public void SetCharacterSlot(int slot)
    {
        CharacterSlot = slot;
    }

    /// <summary>
    /// Returns the previous slot so the caller can release it.
    /// </summary>
    public int SetPartySlot(int slot)
    {
        int oldSlot = PartySlot;
        PartySlot = slot;
        return oldSlot;     
    }

    /// <summary>
    /// The old wearable is detached before the new one is attached, so its modifiers leave
    /// WearableModifiers first. The method returns the previous ItemSlot.
    /// </summary>
    public int SetAttachedItem(BaseWearableSO newItem, int itemID)
    {
        BaseWearableSO removedWearable = AttachedItem;
        if (removedWearable != null && !removedWearable.Equals(null))
        {
            removedWearable.OnCharacterDettached(WearableModifiers);
        }
        AttachedItem = newItem;
        if (HasWearable)
        {
            AttachedItem.OnCharacterAttached(WearableModifiers, Character, Rank);
        }
        int oldID = ItemSlot;
        ItemSlot = itemID;
        
        // Re-clamps health to the new MaxHealth, for example when a removed wearable drops the
        // maximum below the current health.
        SetCurrentHealth(CurrentHealth);

        return oldID;
    }

    public void UpdateItemSlot(int itemSlot)
    {
        ItemSlot = itemSlot;
    }

    public void SetRank(int rank)
    {
        // Only the rank changes here. CurrentHealth and the wearable attachment, which received
        // the rank when attached, are left as they were.
        rank = Mathf.Clamp(rank, 0, Character.rankedData.Length - 1);
        Rank = rank;
    }

    public void SetFirstAbility(int abilityIndex)
    {
        FirstAbility = abilityIndex;
    }

    public void SetSecondAbility(int abilityIndex)
    {
        SecondAbility = abilityIndex;
    }

    public void SetCurrentHealth(int currentHealth)
    {
        int maxHealth = MaxHealth;
        
        // Health is kept within 0..MaxHealth.
        currentHealth = Mathf.Clamp(currentHealth, 0, maxHealth);
        CurrentHealth = currentHealth;
    }

    public bool RankUp()
    {
        if (HasNextRank)
        {
            // Health is computed before Rank changes because NextRankCurrentHealth reads both Rank
            // and NextRank. Reversing these two lines would measure the gain from the
            // already-raised rank.
            CurrentHealth = NextRankCurrentHealth;
            Rank = NextRank;
            return true;
        }
        return false;
    }
}
