/*
 * Extra sprite kinds; None is zero and the default for unset fields.
 */
using UnityEngine;

public enum ExtraSpriteType
{
    None, Focused, Unfocused, Vanish, MyFlesh
}
