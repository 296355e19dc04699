/*
 * Death causes in blocks that start at 0, 10, 50, 100 and 500, so Overflow is 11 and Fire is 53.
 */
using UnityEngine;

public enum DeathType
{
    None, Basic, DirectDeath, FriendlyFire,
    ManaCost = 10, Overflow,
    DivineProtection = 50, Rupture, Linked, Fire,
    Withering = 100,
    Slap = 500, Headshot = 501, Trauma = 502, Decomposition = 503,
}
