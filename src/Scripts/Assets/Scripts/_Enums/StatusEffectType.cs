/*
 * Status kinds run from Death 0 to DivineProtection 10, and None is -1.
 */
using UnityEngine;

public enum StatusEffectType
{
    Death = 0, Frail, Ruptured, Cursed, Gutted, Linked,
    Stunned, Spotlight, Focused, OilSlicked, DivineProtection,
    None = -1
}
