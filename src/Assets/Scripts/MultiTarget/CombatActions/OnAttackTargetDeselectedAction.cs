/// <summary>
/// Immediate action whose Execute leaves the combat stats untouched.
/// </summary>
public class OnAttackTargetDeselectedAction : IImmediateAction
{
    public void Execute(CombatStats stats)
    {

    }
}
