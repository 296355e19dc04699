/*
 * Pile positions: any, end, first, middle, last or a specific one.
 */
using UnityEngine;

public enum PilePositionType
{
    Any, End, First, Middle, Last, Specific
}
