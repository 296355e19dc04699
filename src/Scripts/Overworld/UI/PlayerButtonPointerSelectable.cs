/*
 * Wraps a Unity Button with an IsActive flag that reads and writes its interactable state, and an
 * IsSelected flag kept in step with EventSystem select and deselect events. Unlike the mana cost
 * button, it carries no id and sends no action.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PlayerButtonPointerSelectable : MonoBehaviour, IOldMouseSelectable, IPointerClickHandler
{
    [Header("Components")]
    [SerializeField]
    private Button _button;

    public bool IsActive { get { return _button.interactable; } private set { _button.interactable = value; } }
    public bool IsSelected { get; private set; }

    public void SetActivation(bool active) { IsActive = active; }
    public void SelectButton() { _button.Select(); }

    public void OnSelected()
    {
        IsSelected = true;
    }

    public void OnDeselected()
    {
        IsSelected = false;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
       
    }

    public void OnSelect(BaseEventData eventData) { OnSelected(); }
    public void OnDeselect(BaseEventData eventData) { OnDeselected(); }
}
