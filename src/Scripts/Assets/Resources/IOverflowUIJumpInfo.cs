/*
 * Overflow box target that gives its position, accepts mana, and tracks ManaJumperHandler jumps
 * through paired add and remove calls.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface IOverflowUIJumpInfo
{
    Vector3 OverflowBoxPosition { get; }
    void AddManaToOverflow(ManaColorSO mana);
    void AddJump(ManaJumperHandler jump);
    void RemoveJump(ManaJumperHandler jump);
}
