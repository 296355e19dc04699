/*
 * A clickable attack button that reports pointer hover to an AttackInfoHandler and sends clicks to
 * the CombatManager as an OnAttackSlotClickedAction tagged with its slot ID. InitializeSlot sets
 * the handler and the ID. Until it runs, hover events reach no handler because of the
 * null-conditional calls, and clicks carry ID 0.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AttackSlotUIMarkable : MonoBehaviour, IMouseHoverable, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IMouseClickable, IPointerClickHandler
{
    [Header("UI Data")]
    [SerializeField]
    private RectTransform _rectTransform;
    [SerializeField]
    private Image _attackImage;
    [SerializeField]
    private Text _attackText;

    private AttackInfoHandler _handler;

    public int AttackSlotID { get; private set; }
    public float AnchoredXPosition
    {
        get
        {
            return _rectTransform.anchoredPosition.x;
        }
    }

    public bool IsHovering { get; private set; }

    public void InitializeSlot(AttackInfoHandler handler, int slotID)
    {
        _handler = handler;
        AttackSlotID = slotID;
    }
    
    public void ActivateSlot(string attackText)
    {
        _attackText.text = attackText;
        base.gameObject.SetActive(true);
    }

    public void DeactivateSlot()
    {
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// Red for hover, cyan for marked and white for neither; only the image tint changes, and the
    /// pointer handlers never call these.
    /// </summary>
    public void OnHover()
    {
        _attackImage.color = Color.red;
    }

    public void OnMark()
    {
        _attackImage.color = Color.cyan;
    }

    public void OnUnMark()
    {
        _attackImage.color = Color.white;
    }

    // IPointer...

    public void OnPointerEnter(PointerEventData eventData)
    {
        IsHovering = true;
        OnHovering();
    }

    /// <summary>
    /// Public so hover can be reported without a pointer event; unlike the pointer handlers, these
    /// leave IsHovering unchanged.
    /// </summary>
    public void OnHovering()
    {
        _handler?.OnStartHover(AttackSlotID);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        IsHovering = false;
        OnEndHovering(); 
    }

    public void OnEndHovering()
    {
        _handler?.OnEndHover(AttackSlotID);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        CombatManager.Instance.ProcessImmediateAction(new OnAttackSlotClickedAction(AttackSlotID));
    }
}
