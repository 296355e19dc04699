/*
 * Serializable ability-and-cost pair that starts with no ability and an empty cost array.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterAbility
{
    public AbilitySO ability;
    public ManaColorSO[] cost;

    public CharacterAbility()
    {
        ability = null;
        cost = new ManaColorSO[0];
    }
}
