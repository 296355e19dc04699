/*
 * Kinds of info list: passives, status effects and field effects.
 */
using UnityEngine;
public enum InfoListType
{
    Passive, StatusEffect, FieldEffect
}
