/*
 * Immediate actions that forward pointer drag events on combat layout items to the controller held
 * by a CombatUIGymActionHandler. Begin and end drag pass the dragged item straight through. The
 * drop action only acts when the target is a main mana bar slot: mana dragged from a yellow slot
 * moves into the main slot, and mana dragged between two main slots is swapped.
 */
using UnityEngine;

public class OldDraggableBeginDragImmediateAction : IFakeImmediateAction {
    DraggableCombatLayout _dragItem;

    public OldDraggableBeginDragImmediateAction(DraggableCombatLayout dragItem) {
        _dragItem = dragItem;
    }

    public void Execute(CombatUIGymActionHandler stuff) {
        stuff.CVC.StartPointerDrag(_dragItem);
    }
}

public class OldDraggableEndDragImmediateAction : IFakeImmediateAction {
    DraggableCombatLayout _dragItem;

    public OldDraggableEndDragImmediateAction(DraggableCombatLayout dragItem) {
        _dragItem = dragItem;
    }

    public void Execute(CombatUIGymActionHandler stuff) {
        stuff.CVC.FinalizePointerDrag(_dragItem);
    }
}

public class OldDraggableDropImmediateAction : IFakeImmediateAction {
    DraggableCombatLayout _dragItem, _dropItem;

    public OldDraggableDropImmediateAction(DraggableCombatLayout dragItem, DraggableCombatLayout dropItem) {
        _dragItem = dragItem;
        _dropItem = dropItem;
    }

    /// <summary>
    /// A drop on any layout type other than MainSlot does nothing.
    /// </summary>
    public void Execute(CombatUIGymActionHandler stuff) {
        DraggableCombatLayoutType dropLayoutType = _dropItem.LayoutType;
        switch (dropLayoutType) {
            case DraggableCombatLayoutType.MainSlot:
                HandleMainSlotDrop(stuff);
                break;
        }
    }

    /// <summary>
    /// Both manas are read before any change, because the first update overwrites one slot and the
    /// swap still needs its old content. A null mana means an empty slot, so the target slot is
    /// cleared instead of filled. Drag types other than YellowSlot and MainSlot do nothing.
    /// </summary>
    private void HandleMainSlotDrop(CombatUIGymActionHandler stuff) {
        ManaColorSO dragMana = stuff.GetMana(_dragItem.SlotImage);
        ManaColorSO dropMana = stuff.GetMana(_dropItem.SlotImage);

        DraggableCombatLayoutType dragLayoutType = _dragItem.LayoutType;

        switch (dragLayoutType) {
            case DraggableCombatLayoutType.YellowSlot:
                // The yellow source slot is always emptied, and the main target slot takes its
                // mana, or is cleared if it had none. The main slot's previous mana is replaced.
                stuff.CVC.DirectRemoveManaFromManaBar(ManaBarType.Yellow, _dragItem.SlotID);
                if (dragMana == null)
                    stuff.CVC.DirectRemoveManaFromManaBar(ManaBarType.Main, _dropItem.SlotID);
                else
                    stuff.CVC.DirectAddManaToManaBar(ManaBarType.Main, _dropItem.SlotID, dragMana, true);
                break;
            case DraggableCombatLayoutType.MainSlot:
                if (dragMana == null)
                    stuff.CVC.DirectRemoveManaFromManaBar(ManaBarType.Main, _dropItem.SlotID);
                else
                    stuff.CVC.DirectAddManaToManaBar(ManaBarType.Main, _dropItem.SlotID, dragMana, true);

                if (dropMana == null)
                    stuff.CVC.DirectRemoveManaFromManaBar(ManaBarType.Main, _dragItem.SlotID);
                else
                    stuff.CVC.DirectAddManaToManaBar(ManaBarType.Main, _dragItem.SlotID, dropMana, false);

                break;
        }
    }
}
