/*
 * Pointer enter and exit target that exposes whether the mouse selected it, with a reset.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface IMouseSelectable : IPointerEnterHandler, IPointerExitHandler
{
    bool MouseSelected { get; }
    void ResetMouseSelection();
}
