/*
 * Like IManaBarUIJumpInfo, but every call also names a mana bar, and adding takes no sound flag.
 */
using UnityEngine;

public interface IOldManaBarUIJumpInfo
{
    void AddManaToManaBar(int manaBar, int slot, ManaColorSO mana);
    Vector3 GetPositionFromSlotInManaBar(int manaBar, int slot);
}
