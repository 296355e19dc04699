/*
 * Draws a floating copy of a dragged combat slot that follows the pointer. OnPointerChanged stores
 * the latest pointer position. OnStartDrag starts a coroutine that sizes and places the copy over
 * the slot's image, then moves it by the pointer's change each frame. OnFinalizeDrag ends the
 * drag, and only one drag runs at a time.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CombatPointerLayout : MonoBehaviour
{
    [Header("Pointer Data")]
    [SerializeField] private RectTransform _pointerTransform = null;
    [SerializeField] private Image _pointerImage = null;

    private Canvas _canvas = null;
    private Vector2 _rawMousePosition = Vector2.zero;
    private bool _dragIsActive = false;

    public DraggableCombatLayout CurrentDragItem { get; private set; } = null;
    public bool IsDragging { get; private set; } = false;

    public void OnPointerChanged(Vector2 input) { _rawMousePosition = input; }

    public void OnStartDrag(DraggableCombatLayout dragItem)
    {
        // A new drag is refused while an earlier coroutine still runs, and that coroutine only
        // stops on its next frame after finalizing.
        if (IsDragging || dragItem == null) { return; }
        CurrentDragItem = dragItem;
        StartCoroutine(Dragging(dragItem.SlotImage));
    }

    public void OnFinalizeDrag(DraggableCombatLayout dragItem)
    {
        if (dragItem != CurrentDragItem) { return; }
        CurrentDragItem = null;
        _dragIsActive = false;
    }

    private IEnumerator Dragging(Image dragItem)
    {
        IsDragging = true;
        _dragIsActive = true;
        Vector2 oldMousePosition = _rawMousePosition;
        var currentDraggedObject = dragItem.gameObject;
        var dragItemTransform = dragItem.GetComponent<RectTransform>();
        _pointerTransform.sizeDelta = dragItemTransform.rect.size;
        _pointerTransform.position = dragItemTransform.position;
        _pointerImage.enabled = true;
        while (_dragIsActive && currentDraggedObject.activeInHierarchy)
        {
            _pointerImage.sprite = dragItem.sprite;
            // Pointer movement is measured in screen pixels, so dividing by the canvas scale
            // factor turns it into canvas units. With a factor of 2, a 10 pixel move shifts the
            // copy by 5.
            _pointerTransform.anchoredPosition += (_rawMousePosition - oldMousePosition) / _canvas.scaleFactor;
            oldMousePosition = _rawMousePosition;
            yield return null;
        }
        _pointerImage.enabled = false;
        _dragIsActive = false;
        IsDragging = false;
    }

    private void Awake() { _canvas = GetComponentInParent<Canvas>(); }
}
