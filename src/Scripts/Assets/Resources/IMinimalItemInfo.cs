/*
 * Read-only view of an inventory wearable and the id of the character holding it.
 */
using UnityEngine;

public interface IMinimalItemInfo
{
    BaseWearableSO Item { get; }    
    int CharacterHeldID { get; }
}
