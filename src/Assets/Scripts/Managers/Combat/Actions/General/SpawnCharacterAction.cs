/*
 * Spawns a character into a combat slot when the action runs. Execute tries the preferred slot
 * first and may fall back to GetRandomSlot. It calls stats.AddNewCharacter only once some slot
 * fits; otherwise the action ends with no spawn and no error. Characters are always tested with a
 * size of 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnCharacterAction : CombatAction
{
    private int _preferredSlot;
    private CharacterSO _character;
    private bool _trySpawnAnyways;
    private string _nameAddition;
    private int _rank;
    private int _firstAbility;
    private int _secondAbility;
    private int _currentHealth;

    public SpawnCharacterAction(CharacterSO character, int preferredSlot, bool trySpawnAnyways, string nameAddition, int rank, int firstAbility, int secondAbility, int currentHealth)
    {
        _preferredSlot = preferredSlot;
        _character = character;
        _trySpawnAnyways = trySpawnAnyways;
        _nameAddition = nameAddition;
        _rank = rank;
        _firstAbility = firstAbility;
        _secondAbility = secondAbility;
        _currentHealth = currentHealth;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // A negative preferred slot means a random pick. A preferred slot that does not fit falls
        // back to a random one only when _trySpawnAnyways is set; with it false, the spawn is
        // dropped.
        int validSlot = -1;
        if (_preferredSlot >= 0)
        {
            validSlot = stats.combatSlots.GetCharacterFitSlot(_preferredSlot, 1);
            if (validSlot == -1 && _trySpawnAnyways)
            {
                validSlot = GetRandomSlot(stats);
            }
        }
        else
        {
            validSlot = GetRandomSlot(stats);
        }

        if (validSlot != -1)
        {
            stats.AddNewCharacter(_character, validSlot, _nameAddition, _rank, _firstAbility, _secondAbility, _currentHealth);
        }

        yield return null;
    }

    /// <summary>
    /// Draws slot indices without replacement, so each index is tried at most once and the loop
    /// stops after CharacterSlots.Length attempts. It returns the first value GetCharacterFitSlot
    /// gives other than -1, or -1 when nothing fits.
    /// </summary>
    private int GetRandomSlot(CombatStats stats)
    {
        int validSlot = -1;
        List<int> slotList = new List<int>();
        for (int i = 0; i < stats.combatSlots.CharacterSlots.Length; i++)
        {
            slotList.Add(i);
        }

        while (slotList.Count > 0)
        {
            int randomIndex = Random.Range(0, slotList.Count);
            int randomSlot = slotList[randomIndex];
            slotList.RemoveAt(randomIndex);

            validSlot = stats.combatSlots.GetCharacterFitSlot(randomSlot, 1);
            if (validSlot != -1)
            {
                break;
            }
        }

        return validSlot;
    }
}
