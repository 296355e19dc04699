/*
 * Asset that designers edit to describe a character's starting state: its character, wearable,
 * party slot, rank, abilities and optional starting health. CharacterInGameData's asset
 * constructor reads these values. SetWearable swaps the wearable against this asset's own modifier
 * set, detaching the old one before attaching the new one at the stored rank, and returns the old
 * one.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_CharacterGameData",menuName = "ScriptableObjects/Game/CharacterGameData", order = 1)]
public class CharacterInGameDataSO : ScriptableObject
{
    [SerializeField] private CharacterSO characterData;

    [SerializeField] private BaseWearableSO wearable;

    public int combatSlot;
    /// <summary>
    /// When this is false, currentHealth is ignored and the character starts at full health.
    /// </summary>
    public bool useCurrentHealth;
    public int currentHealth;
    public int rank;
    public int firstAbility;
    public int secondAbility;
    [Header("Wearable Modifiers")]
    [SerializeField] private WearableStaticModifiers wearableModifiers;

    public CharacterSO Character { get { return characterData; } }
    public BaseWearableSO Wearable { get { return wearable; } }
    public WearableStaticModifiers WearableModifiers { get { return wearableModifiers; } }

    public BaseWearableSO SetWearable(BaseWearableSO newWearable)
    {
        BaseWearableSO removedWearable = wearable;
        if (removedWearable != null && !removedWearable.Equals(null))
        {
            removedWearable.OnCharacterDettached(wearableModifiers);
        }
        wearable = newWearable;
        if (wearable != null && !wearable.Equals(null))
        {
            wearable.OnCharacterAttached(wearableModifiers, characterData, rank);
        }
        return removedWearable;
    }
}
