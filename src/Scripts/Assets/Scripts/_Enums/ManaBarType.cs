/*
 * Mana bar kinds: Main is 0, Yellow is 1, and Cost is -1.
 */
using UnityEngine;

public enum ManaBarType
{
    Cost = -1,
    Main = 0, Yellow = 1,
}
