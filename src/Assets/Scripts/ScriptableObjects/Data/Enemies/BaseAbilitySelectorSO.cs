// How an enemy picks the ability of each of its turns among the ones it can use: weighted by the abilities' rarity
// (rarity 0 is never picked, the enemy leaves those out), or evenly at random when rarity is not used.
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "new_AbilitySelector", menuName = "ScriptableObjects/Data/Ability Selector", order = 1)]
public class BaseAbilitySelectorSO : ScriptableObject
{
    [SerializeField] private bool _usesRarity = true;

    public virtual bool UsesRarity
    {
        get { return _usesRarity; }
    }

    /// <summary>
    /// Picks the ability for the next turn
    /// </summary>
    /// <param name="abilities">The abilities the unit can use</param>
    /// <param name="unit">The unit that will use it</param>
    /// <returns>The index of the picked ability in the given list, -1 if there is none</returns>
    public virtual int GetNextAbilitySlotUsage(List<CombatAbility> abilities, IUnit unit)
    {
        if (abilities == null || abilities.Count <= 0)
            return -1;

        if (!UsesRarity)
            return Random.Range(0, abilities.Count);

        int totalRarity = 0;
        foreach (CombatAbility ability in abilities)
        {
            totalRarity += GetRarityWeight(ability);
        }

        //Abilities were given back without rarity (all of them forgotten), any of them is fine
        if (totalRarity <= 0)
            return Random.Range(0, abilities.Count);

        int roll = Random.Range(0, totalRarity);
        for (int i = 0; i < abilities.Count; i++)
        {
            roll -= GetRarityWeight(abilities[i]);

            if (roll < 0)
                return i;
        }

        return abilities.Count - 1;
    }

    private int GetRarityWeight(CombatAbility ability)
    {
        if (ability.rarity == null)
            return 0;

        return Mathf.Max(0, ability.rarity.rarityValue);
    }
}
