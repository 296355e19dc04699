/*
 * Lets callers switch grid activity on or off, either by character or by slot.
 */
using UnityEngine;

public interface ICharacterGridHandler
{
    public void SetGridActivityByCharacter(bool enable);
    public void SetGridActivityBySlot(bool enable);
}
