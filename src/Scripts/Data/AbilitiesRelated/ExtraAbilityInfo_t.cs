/*
 * Serializable entry holding an ability together with its rarity and mana cost.
 */
using System;

[Serializable]
public class ExtraAbilityInfo
{
    public AbilitySO ability;
    public RaritySO rarity;
    public ManaColorSO[] cost;
}
