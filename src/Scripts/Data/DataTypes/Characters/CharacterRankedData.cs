/*
 * Serializable per-rank health and abilities, defaulting to 1 health and no abilities.
 */
using System;

[Serializable]
public class CharacterRankedData
{
    public int health;

    public CharacterAbility[] rankAbilities;

    public CharacterRankedData()
    {
        health = 1;
        rankAbilities = new CharacterAbility[0];
    }
}
