/*
 * Swap kinds: character, enemy, mass or oil slicked.
 */
using UnityEngine;

public enum SwapType
{
    CharacterSwap, EnemySwap, Mass, OilSlicked
}
