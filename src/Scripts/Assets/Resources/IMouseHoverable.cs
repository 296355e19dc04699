/*
 * Hover state with start and end callbacks, built on EventSystem pointer enter and exit.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface IMouseHoverable : IPointerEnterHandler, IPointerExitHandler
{
    bool IsHovering { get; }
    void OnHovering();
    void OnEndHovering();
}
