/*
 * Selection driven by EventSystem click, select and deselect events, with its own selected state
 * and callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface IOldMouseSelectable : IPointerClickHandler, ISelectHandler, IDeselectHandler
{
    bool IsSelected { get; }
    void OnSelected();
    void OnDeselected();
}
