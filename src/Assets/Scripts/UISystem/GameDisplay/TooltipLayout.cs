/*
 * Shows a single tooltip after a short delay and keeps it until Hide is called or the hovered item
 * disappears. The position is computed once, when the delayed call fires. It uses a RectTransform
 * item if one is set, then a plain Transform, then the last pointer position. So SetItemTransform
 * and UpdatePointerPosition should be called before the delay ends. The LayoutElement is enabled
 * only when the header or the longest content line goes past its character limit.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TooltipLayout : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private RectTransform _tooltipRect;
    [SerializeField] private TextMeshProUGUI _headerField;
    [SerializeField] private TextMeshProUGUI _contentField;
    [SerializeField] private LayoutElement _layoutElement;
    [Header("Data")]
    [SerializeField] private int _headerWrapLimit = 30;
    [SerializeField] private int _contentWrapLimit = 40;
    [SerializeField] private float _delayShowTime = 0.4f;

    /// <summary>
    /// Screen coordinates, used only when no item transform is set.
    /// </summary>
    private Vector2 PointerPosition { get; set; }
    private Transform CurrentItem { get; set; }
    private RectTransform CurrentRectItem { get; set; }
    private Canvas _canvas;
    /// <summary>
    /// The pending delayed show. Hide kills it so a tooltip cancelled during the delay never
    /// appears.
    /// </summary>
    private Tween _currentTween;
    private bool _isShowing;

    /// <summary>
    /// A non-null rectItem takes priority over item when positioning.
    /// </summary>
    public void SetItemTransform(Transform item, RectTransform rectItem)
    {
        CurrentItem = item;
        CurrentRectItem = rectItem;
    }

    /// <summary>
    /// Text and position are applied before activation. The watcher coroutine starts after
    /// SetActive(true), because Unity cannot start a coroutine on an inactive object.
    /// </summary>
    public void DelayShow(string content, string header)
    {
        _currentTween = DOVirtual.DelayedCall(_delayShowTime, () =>
        {
            SetText(content, header);
            ProcessTooltipPosition();
            gameObject.SetActive(true);
            StartCoroutine(IsShowing());
        });
    }

    /// <summary>
    /// Keeps the tooltip up until Hide clears _isShowing, or the current item is destroyed or
    /// deactivated. The item references are cleared only when they still point at the item shown
    /// here, or are already null, so a newer SetItemTransform call survives.
    /// </summary>
    private IEnumerator IsShowing()
    {
        Transform currentShowing = CurrentItem;
        _isShowing = true;
        while (_isShowing)
        {
            yield return null;

            if (CurrentItem == null || !CurrentItem.gameObject.activeInHierarchy)
                break;
        }

        if (CurrentItem == null || currentShowing == CurrentItem)
        {
            CurrentItem = null;
            CurrentRectItem = null;
        }

        // Deactivating also stops any coroutine still running on this object.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Cancels a pending show. A visible tooltip closes on the watcher's next frame.
    /// </summary>
    public void Hide()
    {
        _currentTween.Kill();
        _isShowing = false;
    }

    /// <summary>
    /// A null or empty header or content hides that field, so the tooltip shrinks to the text it
    /// has.
    /// </summary>
    private void SetText(string content = "", string header = "")
    {
        if(string.IsNullOrEmpty(header))
        {
            _headerField.gameObject.SetActive(false);
            _headerField.text = "";
        }
        else
        {
            _headerField.gameObject.SetActive(true);
            _headerField.text = header;
        }

        if (string.IsNullOrEmpty(content))
        {
            _contentField.gameObject.SetActive(false);
            _contentField.text = "";
        }
        else
        {
            _contentField.gameObject.SetActive(true);
            _contentField.text = content;
        }

        UpdateLayoutByWrapLimit();
    }

    /// <summary>
    /// For example, a 25-character header with content lines of 12 and 45 characters gives 45 &gt;
    /// 40, which enables the element.
    /// </summary>
    private void UpdateLayoutByWrapLimit()
    {
        int headerWrapLeng = _headerField.text.Length;
        var contentLines = _contentField.text.Split('\n');
        int contentWrapLeng = 0;

        foreach (var line in contentLines)
        {
            contentWrapLeng = Mathf.Max(contentWrapLeng, line.Length);
        }

        _layoutElement.enabled = (headerWrapLeng > _headerWrapLimit || contentWrapLeng > _contentWrapLimit) ? true : false;
    }

    /// <summary>
    /// Priority is the rect item, then the plain transform, then the pointer.
    /// </summary>
    private void ProcessTooltipPosition()
    {
        if (CurrentRectItem != null)
        {
            SetEdgedTooltipPosition();
            return;
        }

        if(CurrentItem != null)
        {
            SetTransformTooltipPosition();
            return;
        }

        SetTooltipPosition();
    }

    /// <summary>
    /// The pivot equals the pointer's viewport fraction, so near the right edge the pivot nears 1
    /// and the tooltip extends leftward. Dividing by scaleFactor turns pixels into canvas units.
    /// </summary>
    private void SetTooltipPosition()
    {
        if (_canvas == null)
            SetCanvas();

        Vector2 tooltipPivot = Camera.main.ScreenToViewportPoint(PointerPosition);
        Vector2 tooltipPosition = new Vector2(tooltipPivot.x * Screen.width, tooltipPivot.y * Screen.height);

        tooltipPosition /= _canvas.scaleFactor;

        _tooltipRect.pivot = tooltipPivot;
        _tooltipRect.anchoredPosition = tooltipPosition;
    }

    /// <summary>
    /// Places the tooltip beside the rect item, starting from the item's centre in canvas units. A
    /// side that would overflow the screen makes the tooltip flip to the item's opposite edge.
    /// Sides are measured against the tooltip's current rect size.
    /// </summary>
    private void SetEdgedTooltipPosition()
    {
        if (_canvas == null)
            SetCanvas();

        // Tooltip default position by item
        Vector2 tooltipPivot = Camera.main.WorldToViewportPoint(CurrentRectItem.position);
        Vector2 tooltipPosition = new Vector2(tooltipPivot.x * Screen.width, tooltipPivot.y * Screen.height);

        // Fix for different canvas scales
        tooltipPosition /= _canvas.scaleFactor;

        // Obtain rects informations
        Rect itemRect = CurrentRectItem.rect;
        float itemHalfWidthInRect = itemRect.width * 0.5f;
        float itemHalfHeightInRect = itemRect.height * 0.5f;

        Rect tooltipRect = _tooltipRect.rect;
        float tooltipHalfWidthInRect = tooltipRect.width * 0.5f;
        float tooltipHalfHeightInRect = tooltipRect.height * 0.5f;

        // Boundaries booleans
        bool flag_X = false;
        bool flag_Y = false;

        // Test width boundaries in rect position
        if ((tooltipPosition.x + tooltipHalfWidthInRect) > Screen.width / _canvas.scaleFactor)
        {
            flag_X = true;
            tooltipPivot.x = 1f; // Pivot should be at right side
            tooltipPosition.x -= itemHalfWidthInRect; // Define position to left, based in item position
        }
        else if ((tooltipPosition.x - tooltipHalfWidthInRect) < 0f)
        {
            flag_X = true;
            tooltipPivot.x = 0f; // Pivot should be at left side
            tooltipPosition.x += itemHalfWidthInRect; // Define position to right, based in item position
        }

        // Test height boundaries in rect position
        if ((tooltipPosition.y + tooltipHalfHeightInRect) > Screen.height / _canvas.scaleFactor)
        {
            flag_Y = true;
            tooltipPivot.y = 1f; // Pivot should be at upper side
            tooltipPosition.y -= itemHalfHeightInRect; // Define position to down, based in item position
        }
        else if ((tooltipPosition.y - tooltipHalfHeightInRect) < 0f)
        {
            flag_Y = true;
            tooltipPivot.y = 0f; // Pivot should be at down side
            tooltipPosition.y += itemHalfHeightInRect; // Define position up, based in item position
        }

        // Test if broken any boundaries
        if (!flag_X && !flag_Y)
        {
            // Normalize pivot to rect
            tooltipPivot.x -= 0.5f;
            tooltipPivot.y -= 0.5f;

            if (Mathf.Abs(tooltipPivot.x) >= Mathf.Abs(tooltipPivot.y))
            {
                tooltipPosition.x += tooltipPivot.x >= 0 ? -itemHalfWidthInRect : itemHalfWidthInRect;

                tooltipPivot.x = tooltipPivot.x >= 0 ? 1 : 0;
                tooltipPivot.y = 0.5f;
            }
            else
            {
                tooltipPosition.y += tooltipPivot.y >= 0 ? -itemHalfHeightInRect : itemHalfHeightInRect;

                tooltipPivot.y = tooltipPivot.y >= 0 ? 1 : 0;
                tooltipPivot.x = 0.5f;
            }
        }
        else
        {
            // If only one axis overflowed, the other axis is centred. If both overflowed, both
            // edge pivots stay and the tooltip hangs off the item's corner.
            if (!flag_X)
                tooltipPivot.x = 0.5f;
            else if (!flag_Y)
                tooltipPivot.y = 0.5f;
        }

        _tooltipRect.pivot = tooltipPivot;
        _tooltipRect.anchoredPosition = tooltipPosition;
    }

    /// <summary>
    /// Same pivot-follows-viewport placement as for the pointer, but anchored at the item's world
    /// position.
    /// </summary>
    private void SetTransformTooltipPosition()
    {
        if (_canvas == null)
            SetCanvas();

        Vector2 tooltipPivot = Camera.main.WorldToViewportPoint(CurrentItem.position);
        Vector2 tooltipPosition = new Vector2(tooltipPivot.x * Screen.width, tooltipPivot.y * Screen.height);

        tooltipPosition /= _canvas.scaleFactor;

        _tooltipRect.pivot = tooltipPivot;
        _tooltipRect.anchoredPosition = tooltipPosition;
    }

    /// <summary>
    /// Found lazily on first positioning and cached afterwards.
    /// </summary>
    private void SetCanvas()
    {
        _canvas = GetComponentInParent<Canvas>();
    }

    public void UpdatePointerPosition(Vector2 pointer)
    {
        PointerPosition = pointer;
    }
}
