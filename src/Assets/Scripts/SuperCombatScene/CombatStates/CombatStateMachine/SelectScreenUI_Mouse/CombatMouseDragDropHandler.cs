/*
 * Tracks what the mouse is dragging in the combat UI and draws it under a pointer image. Begin and
 * end calls for a character drag or a mana drag switch the matching image on or off and record the
 * drag state. A mana drag also records the source bar and slot IDs. OnPointerChanged moves the
 * pointer image, using the parent canvas found in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CombatMouseDragDropHandler : MonoBehaviour
{
    /* Drag Data */
    [field: SerializeField]
    public bool HadSwappableCharacter
    {
        get;
        private set;
    }
    public IDraggableManaSlot SelectedDragManaSlot
    {
        get;
        private set;
    }
    /// <summary>
    /// Equals(null) also counts a destroyed Unity object behind the interface as no slot, which a
    /// plain null comparison on the interface would not catch.
    /// </summary>
    public bool ContainsValidDragManaSlot => SelectedDragManaSlot != null && !SelectedDragManaSlot.Equals(null);
    public int DragManaBarID { get; private set; }
    public int DragManaBarSlotID { get; private set; }

    /* UI Data */
    [Header("UI Data")]
    [SerializeField]
    private RectTransform _mousePointer;
    [SerializeField]
    private Image _mousePointerManaImage;
    [SerializeField]
    private Image _mousePointerCharacterImage;
    private Canvas _canvas;

    private void Awake()
    {
        SetCanvas();
    }

    private void SetCanvas()
    {
        // The canvas may sit on this object or on any ancestor. OnPointerChanged divides by its
        // scale factor, so this lookup must run first.
        _canvas = GetComponentInParent<Canvas>();
    }

    /* Character Methods */

    public void OnBeginDragCharacterSlot(Sprite characterSprite)
    {
        HadSwappableCharacter = true;
        _mousePointerCharacterImage.sprite = characterSprite;
        _mousePointerCharacterImage.enabled = true;
    }

    public void OnEndDragCharacterSlot()
    {
        HadSwappableCharacter = false;
        _mousePointerCharacterImage.enabled = false;
        _mousePointerCharacterImage.sprite = null;
    }

    /* Mana Methods */

    public void OnBeginDragManaSlot(IDraggableManaSlot newDragSlot)
    {
        SelectedDragManaSlot = newDragSlot;
        // The sprite and the IDs are updated only when the slot holds mana. A slot without mana is
        // still stored, but DragManaBarID and DragManaBarSlotID keep their earlier values.
        if (ContainsValidDragManaSlot && SelectedDragManaSlot.HasMana)
        {
            _mousePointerManaImage.sprite = SelectedDragManaSlot.CurrentMana.manaSprite;
            _mousePointerManaImage.enabled = true;
            DragManaBarID = SelectedDragManaSlot.ManaBarID;
            DragManaBarSlotID = SelectedDragManaSlot.ManaBarSlotID;
        }
    }

    public void OnEndDragManaSlot()
    {
        // Ending a mana drag clears the slot but leaves the last bar and slot IDs in place.
        SelectedDragManaSlot = null;
        _mousePointerManaImage.enabled = false;
        _mousePointerManaImage.sprite = null;
    }

    /* Global methods */

    public void OnPointerChanged(Vector2 pointer)
    {
        if (_mousePointer)
        {
            // Divides screen pixels by the scale factor to get canvas units. For example, pointer
            // (800, 400) on a canvas scaled by 2 places the image at (400, 200).
            _mousePointer.anchoredPosition = pointer / _canvas.scaleFactor;
        }
    }
}
