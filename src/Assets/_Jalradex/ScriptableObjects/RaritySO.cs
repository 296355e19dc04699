/*
 * Wraps one integer rarity value as an asset made from the editor's create menu.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "new_Rarity",
    menuName = "ScriptableObjects/Enums/Rarity",
    order = 1)]
public class RaritySO : ScriptableObject
{
    public int rarityValue;
}
