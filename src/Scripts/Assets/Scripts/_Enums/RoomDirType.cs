/*
 * Exits as bit flags W 1, E 2, S 4 and N 8; combined values add up, so NSE is 8 + 4 + 2 = 14.
 */
using UnityEngine;

public enum RoomDirType
{
    W = 1, E = 2, EW = 3,
    S = 4, SW = 5, SE = 6, SEW = 7,
    N = 8, NW = 9, NE = 10, NEW = 11,
    NS = 12, NSW = 13, NSE = 14, NSEW = 15
}
