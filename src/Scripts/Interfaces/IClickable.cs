/*
 * Adds OnSlotClicked to Unity's pointer-click handler, so implementers also receive
 * OnPointerClick.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface IClickable : IPointerClickHandler
{
    // Callbacks //

    void OnSlotClicked();
}
