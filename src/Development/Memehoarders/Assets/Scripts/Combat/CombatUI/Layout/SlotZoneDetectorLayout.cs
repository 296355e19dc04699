/*
 * Registers an empty character slot as a drag target of type EmptyCharacterSlot and has no slot
 * image. While the pointer is over it, it asks the grid handler to show the slot grid, so
 * Initialize must set GridHandler before any pointer event.
 */
using UnityEngine.EventSystems;

public class SlotZoneDetectorLayout : DraggableCombatLayout, IPointerEnterHandler, IPointerExitHandler
{
    public ICharacterGridHandler GridHandler { get; private set; }
    public override UnityEngine.UI.Image SlotImage
    {
        get
        {
            return null;
        }
    }

    public void Initialize(int slotID, ICharacterGridHandler gridHandler)
    {
        GridHandler = gridHandler;
        InitializeLayout(slotID, DraggableCombatLayoutType.EmptyCharacterSlot);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        GridHandler.SetGridActivityBySlot(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        GridHandler.SetGridActivityBySlot(false);
    }
}
