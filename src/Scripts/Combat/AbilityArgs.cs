/*
 * A serializable pairing of an AbilitySO with the IUnit stored as its caster.
 */
using System;
using UnityEngine;

[Serializable]
public struct AbilityArgs
{
    public AbilitySO ability;
    public IUnit caster;
}
