/*
 * Draws a floating copy of a dragged slot's image under the pointer while a drag lasts.
 * DraggableOWLayout posts start and end notifications. OnStartDrag fades the source slot and
 * starts the Dragging coroutine, and OnFinalizeDrag restores the slot's opacity and clears the
 * flag that ends the loop. Pointer positions must be fed in through OnPointerChanged, and the loop
 * turns them into movement.
 */
using System.Collections;
using System.Collections.Generic;
using Tools;
using UnityEngine;
using UnityEngine.UI;

public class DragPointerUIHandler : MonoBehaviour
{
    [Header("Pointer Data")]
    [SerializeField] private RectTransform _pointerTransform = default;
    [SerializeField] private Image _pointerImage = default;

    private Canvas _canvas;

    private Vector2 _rawMousePosition = Vector2.zero;

    /// <summary>
    /// _isDragging blocks a second coroutine while one is running; _dragIsActive is the loop
    /// condition that OnFinalizeDrag clears.
    /// </summary>
    private bool _isDragging;
    private bool _dragIsActive;

    private void Awake() => _canvas = GetComponentInParent<Canvas>();

    public void InitializeNotifications()
    {
        NtfUtils.notifications.AddObserver(OnStartDrag, Utils.startDraggingNtf);
        NtfUtils.notifications.AddObserver(OnFinalizeDrag, Utils.endDraggingNtf);
    }

    public void OnPointerChanged(Vector2 input) => _rawMousePosition = input;

    public void OnStartDrag(object sender, object args)
    {
        var dragUILayout = (DraggableOWLayout)sender;

        if (_isDragging || dragUILayout == null)
            return;

        dragUILayout.SetTransparency(true);
        StartCoroutine(Dragging(dragUILayout.SlotImage));
    }

    public void OnFinalizeDrag(object sender, object args)
    {
        var dragUILayout = (DraggableOWLayout)sender;

        if (dragUILayout == null)
            return;

        dragUILayout.SetTransparency(false);
        _dragIsActive = false;
    }

    private IEnumerator Dragging(Image dragItem)
    {
        _isDragging = true;
        _dragIsActive = true;

        Vector2 oldMousePosition = _rawMousePosition;
        GameObject currentDraggedObject = dragItem.gameObject;
        RectTransform dragItemTransform = dragItem.GetComponent<RectTransform>();

        //Sets Values
        _pointerImage.sprite = dragItem.sprite;
        // The copy starts with the slot's size and position, so it appears exactly over the slot
        // before it follows the pointer.
        _pointerTransform.sizeDelta = dragItemTransform.rect.size;
        _pointerTransform.position = dragItemTransform.position;

        //Shows
        _pointerImage.enabled = true;

        //While the button is active or the game object is active (to prevent softlock)
        while (_dragIsActive && currentDraggedObject.activeInHierarchy)
        {
            //Updates the position
            _pointerTransform.anchoredPosition += (_rawMousePosition - oldMousePosition) / _canvas.scaleFactor;
            // Storing the position each frame makes the next step move only by that frame's delta.
            // The delta is in screen pixels, and dividing by scaleFactor turns it into canvas
            // units; for example, a 40 pixel move at scale 2 shifts the pointer 20 units.
            oldMousePosition = _rawMousePosition;

            yield return null;
        }

        //Hiddes
        _pointerImage.enabled = false;
        _dragIsActive = false;
        _isDragging = false;
    }
}
