/*
 * Ways a unit exits: none, fleeting or boxing.
 */
using UnityEngine;

public enum UnitExitType
{
    None, Fleeting, Boxing
}
