// A UI element the mouse can click (minimap rooms, attack slots): the pointer's click comes through OnPointerClick.
using UnityEngine.EventSystems;

public interface IMouseClickable : IPointerClickHandler
{
}
