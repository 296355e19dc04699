/*
 * An amount range with a 0 to 100 probability. The Min and Range attributes limit inspector input
 * only.
 */
using System;
using UnityEngine;

[Serializable]
public struct ExperienceProbability
{
    [Min(0)] public int minimumAmount;
    [Min(0)] public int maximumAmount;
    [Range(0, 100)] public int probability;
}
