/// <summary>
/// Writes the current overflow mana amount from CombatStats into the shared IntegerReference.
/// </summary>
public class CheckIsThereOverflowIAction : IImmediateAction
{
    IntegerReference _result;

    public CheckIsThereOverflowIAction(IntegerReference result)
    {
        _result = result;
    }

    public void Execute(CombatStats stats)
    {
        _result.value = stats.overflowMana.OverflowManaAmount;
    }
}
