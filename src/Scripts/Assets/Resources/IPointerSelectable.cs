/*
 * Select and deselect calls without parameters; it does not inherit the EventSystems
 * ISelectHandler.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface IPointerSelectable
{
    void OnSelect();
    void OnDeselect();
}
