/*
 * Builds the in-combat form of an ability from an explicit cost array, a character ability, an
 * enemy ability entry or another combat ability. Constructors given a rarity leave the cost empty.
 * Constructors given only a cost leave rarity null. Costs are copied element by element into a new
 * array.
 */
using UnityEngine;

public class CombatAbility 
{
    public AbilitySO ability;
    public RaritySO rarity;
    public ManaColorSO[] cost;

    public CombatAbility(AbilitySO ability, ManaColorSO[] cost)
    {
	    rarity = null;
        this.ability = ability;
        this.cost = new ManaColorSO[cost.Length];
        for (int i = 0; i < cost.Length; i++)
        {
            this.cost[i] = cost[i];
        }
    }

    public CombatAbility(AbilitySO ability, RaritySO rarity)
    {
        this.ability = ability;
        this.rarity = rarity;
        cost = new ManaColorSO[0];
    }

    public CombatAbility(CharacterAbility charAbility)
    {
	    rarity = null;
        ability = charAbility.ability;
        cost = new ManaColorSO[charAbility.cost.Length];
        for (int i = 0; i < cost.Length; i++)
        {
            cost[i] = charAbility.cost[i];
        }
    }

    public CombatAbility(EnemyAbilityInfo enemyAbility)
    {
        ability = enemyAbility.ability;
        rarity = enemyAbility.rarity;
        cost = new ManaColorSO[0];
    }

    /// <summary>
    /// The cost is copied into a fresh array, so resizing or reassigning slots on one instance
    /// leaves the other untouched.
    /// </summary>
    public CombatAbility(CombatAbility toCopyAbility)
    {
        ability = toCopyAbility.ability;
	    rarity = toCopyAbility.rarity;
        cost = new ManaColorSO[toCopyAbility.cost.Length];
        for (int i = 0; i < cost.Length; i++)
        {
            cost[i] = toCopyAbility.cost[i];
        }
    }
}
