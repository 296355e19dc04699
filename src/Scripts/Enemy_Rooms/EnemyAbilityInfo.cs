/*
 * A serializable pair of an AbilitySO and the RaritySO attached to it.
 */
using System;
using UnityEngine;

[Serializable]
public struct EnemyAbilityInfo
{
    public AbilitySO ability;
    public RaritySO rarity;
}
