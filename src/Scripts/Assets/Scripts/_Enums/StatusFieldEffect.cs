/*
 * Slot effect kinds; Count is 3, the number of members before it.
 */
using UnityEngine;

public enum SlotStatusEffectType
{
    Shield = 0,
    Constricted,
    OnFire,

    Count
}
