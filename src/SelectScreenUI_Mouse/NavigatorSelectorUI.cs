/*
 * Moves a selection marker image around the combat select screen for both pointer and directional
 * input, using its own input action set. Point events record the pointer position. Move, submit
 * and cancel change the EventSystem selection, either by following Selectable navigation links or
 * by stepping into an IDepthUISelector's inner selectable or out to its outer one. The callbacks
 * only set flags and values; Update then places the marker on the last selected object or at the
 * pointer, and navigation wins when both changed in the same frame. The marker sprite follows the
 * selected mana bar slot of the CombatSlotSelector passed to InitializeData.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.InputSystem.UI;

public class NavigatorSelectorUI : MonoBehaviour
{
    private CombatSlotSelector _combatSlotSelectorData; // Automatically assigned in SelectScreenUI_Mouse.

    /* UI Data */
    [Header("UI Data")]
    public Image selectedItem;

    private BrutalControls _brutalControls;
    private Vector2 _pointer;

    /// <summary>
    /// Set by the input callbacks and cleared in Update, so at most one marker move happens per
    /// frame.
    /// </summary>
    bool _pointerChanged;
    bool _moveChanged;
    /// <summary>
    /// Fallback target used when the EventSystem has no current selection or the selection has no
    /// Selectable.
    /// </summary>
    GameObject lastSelected;

    private void Awake()
    {
        // The callbacks are attached once here, but they fire only while the actions are enabled
        // in OnEnable.
        _brutalControls = new BrutalControls();
        _brutalControls.CombatControls.Point.performed += OnPointer;
        _brutalControls.CombatControls.Move.performed += OnMove;
        _brutalControls.CombatControls.Submit.performed += OnSubmit;
        _brutalControls.CombatControls.Cancel.performed += OnCancel;

        lastSelected = EventSystem.current.currentSelectedGameObject;
    }

    public void InitializeData(CombatSlotSelector combatSlotSelectorData) // Automatically assigned in SelectScreenUI_Mouse.
    {
        _combatSlotSelectorData = combatSlotSelectorData;
    }

    /* Point Methods */

    public void OnPointer(InputAction.CallbackContext ctx)
    {
        // The pointer is only stored here; Update moves the marker later.
        _pointer = ctx.ReadValue<Vector2>();
        _pointerChanged = true;
    }

    /* Move Methods */

    public void OnMove(InputAction.CallbackContext ctx)
    {
        Vector2 move = ctx.ReadValue<Vector2>();

        float x = Mathf.Abs(move.x);
        float y = Mathf.Abs(move.y);

        // A zero vector changes nothing.
        if (move.x == 0 && move.y == 0) return;

        GameObject newSelectedGameOject = EventSystem.current.currentSelectedGameObject;
        Selectable selectable;

        // Falls back to the last selection when nothing is selected or the selected object has no
        // Selectable.
        if (newSelectedGameOject == null)
        {
            selectable = lastSelected.GetComponent<Selectable>();
        }
        else
        {
            selectable = newSelectedGameOject.GetComponent<Selectable>();
            if (selectable == null)
            {
                selectable = lastSelected.GetComponent<Selectable>();
            }
        }

        Navigation currentNav = selectable.navigation;
        Selectable newSelectable = selectable;

        // Order: Right>Left  Up>Down

        if (x > y)
        {
            if (move.x > 0)
            {
                // Follows selectOnRight links for up to 10 hops, skipping neighbours that are not
                // interactable or not active. It stops on a missing link, on a usable neighbour,
                // or when the chain leads back to the start. For example, if the first right
                // neighbour is disabled and its right neighbour is usable, the second one is
                // chosen. After 10 unusable hops, the last one reached is still chosen.
                for (int i = 0; i < 10; i++)
                {
                    newSelectable = currentNav.selectOnRight;
                    if (newSelectable == null || selectable == newSelectable ||
                        (newSelectable.IsInteractable() && newSelectable.gameObject.activeInHierarchy)) break;
                    currentNav = newSelectable.navigation;
                }
            }
            else if (move.x < 0)
            {
                // The left, up and down branches follow their own navigation links with the same
                // skip and stop rules.
                for (int i = 0; i < 10; i++)
                {
                    newSelectable = currentNav.selectOnLeft;
                    if (newSelectable == null || selectable == newSelectable ||
                        (newSelectable.IsInteractable() && newSelectable.gameObject.activeInHierarchy)) break;
                    currentNav = newSelectable.navigation;
                }
            }
        }
        else
        {
            if (move.y > 0)
            {
                for (int i = 0; i < 10; i++)
                {
                    newSelectable = currentNav.selectOnUp;
                    if (newSelectable == null || selectable == newSelectable ||
                        (newSelectable.IsInteractable() && newSelectable.gameObject.activeInHierarchy)) break;
                    currentNav = newSelectable.navigation;
                }
            }
            else if (move.y < 0)
            {
                for (int i = 0; i < 10; i++)
                {
                    newSelectable = currentNav.selectOnDown;
                    if (newSelectable == null || selectable == newSelectable ||
                        (newSelectable.IsInteractable() && newSelectable.gameObject.activeInHierarchy)) break;
                    currentNav = newSelectable.navigation;
                }
            }
        }

        // A null result, from a missing link, leaves the selection and the marker unchanged.
        if (newSelectable != null)
        {
            _moveChanged = true;
            EventSystem.current.SetSelectedGameObject(newSelectable.gameObject);
            lastSelected = newSelectable.gameObject;
        }
    }

    private void OnSubmit(InputAction.CallbackContext ctx)
    {
        GameObject selected = EventSystem.current.currentSelectedGameObject;
        if (selected == null)
        {
            selected = lastSelected.gameObject;
        }

        // Submit moves one level in: from a depth selector to its inner selectable.
        IDepthUISelector sel = (IDepthUISelector)selected.GetComponent(typeof(IDepthUISelector));

        // Equals(null) also rejects a destroyed component that the plain null check would miss.
        if (sel == null || sel.Equals(null)) return;

        selected = sel.InnerSelectable?.gameObject;

        // Without an inner selectable the selection stays where it is.
        if (selected == null) return;

        EventSystem.current.SetSelectedGameObject(selected);
        lastSelected = selected;
        _moveChanged = true;
    }

    private void OnCancel(InputAction.CallbackContext ctx)
    {
        GameObject selected = EventSystem.current.currentSelectedGameObject;

        if (selected == null)
        {
            selected = lastSelected.gameObject;
        }

        IDepthUISelector sel = (IDepthUISelector)selected.GetComponent(typeof(IDepthUISelector));

        if (sel == null || sel.Equals(null)) return;

        // Cancel moves one level out, to the outer selectable. A null outer selectable leaves the
        // selection unchanged.
        selected = sel.OuterSelectable?.gameObject;

        if (selected == null) return;

        EventSystem.current.SetSelectedGameObject(selected);
        lastSelected = selected;
        _moveChanged = true;
    }

    public void OnSelectedSlotModified()
    {
        // Without a selected slot the marker image is hidden; with one it shows that slot's mana
        // sprite.
        if (_combatSlotSelectorData.SelectedManaBarSlot == null || _combatSlotSelectorData.SelectedManaBarSlot.Equals(null))
        {
            selectedItem.sprite = null;
            selectedItem.enabled = false;
        }
        else
        {
            selectedItem.sprite = _combatSlotSelectorData.SelectedManaBarSlot.ManaColor.manaSprite;
            selectedItem.enabled = true;
        }
    }

    void Update()
    {
        // After navigation the marker snaps to the selected object. A pointer change in the same
        // frame is skipped, and its flag stays set until a later frame.
        if (_moveChanged)
        {
            selectedItem.transform.position = lastSelected.transform.position;
            _moveChanged = false;
        }
        else if (_pointerChanged)
        {
            selectedItem.transform.position = _pointer;
            _pointerChanged = false;
        }
    }

    private void OnEnable()
    {
        // Input is read only while this component is enabled.
        _brutalControls.Enable();
    }

    private void OnDisable()
    {
        _brutalControls.Disable();
    }
}
