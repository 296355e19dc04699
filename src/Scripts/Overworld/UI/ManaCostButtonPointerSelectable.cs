/*
 * Wraps a Unity Button for the mana cost panel. IsActive reads and writes the button's
 * interactable flag, and EventSystem select and deselect events update IsSelected.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ManaCostButtonPointerSelectable : MonoBehaviour, IOldMouseSelectable, IPointerClickHandler
{
    [Header("Components")]
    [SerializeField]
    private Button _button;

    public bool IsActive { get { return _button.interactable; } private set { _button.interactable = value; } }
    public bool IsSelected { get; private set; }
    public int ButtonID { get; private set; }

    public void SetButtontID(int buttonID) {  ButtonID = buttonID; }
    public void SetActivation(bool active) {  IsActive = active; }
    public void SelectButton() { _button.Select(); }

    /// <summary>
    /// Tells the combat manager which button gained selection via ButtonID, which the cost handler
    /// sets to 0 or 1 in its Awake.
    /// </summary>
    public void OnSelected()
    {
        IsSelected = true;
        CombatManager.Instance.ProcessImmediateAction(new OnManaCostItemSelectedAction(true, ButtonID));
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
