/*
 * Damage kinds: None, then four strengths from Weak to Deadly, then named special kinds.
 */
using UnityEngine;

public enum DamageType
{
    None, Weak, Normal, Heavy, Deadly,
    Mana, Fire, Ruptured, Linked, DivineProtection
}
