/// <summary>
/// Holds the currently selected mana bar slot, which is null when nothing is selected; the add and
/// remove methods leave it unchanged.
/// </summary>
public class CombatSlotSelector
{
    public ManaBarSlot SelectedManaBarSlot { get; private set; }
    public bool ContainsValidSlot => SelectedManaBarSlot != null;

    public void AddGrabbedSlot(ManaBarSlot manaBarSlot)
    {

    }

    public void RemoveGrabbedSlot(ManaBarSlot manaBarSlot)
    {

    }
}
