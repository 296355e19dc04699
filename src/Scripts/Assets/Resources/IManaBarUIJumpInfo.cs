/*
 * Mana bar target that takes mana into a numbered slot and gives each slot's position.
 */
using UnityEngine;

public interface IManaBarUIJumpInfo
{
    void AddManaToManaBar(int slot, ManaColorSO mana, bool playSound);
    Vector3 GetManaSlotPosition(int slot);
}
