/// <summary>
/// Writes the infestation value that CombatStats returns for enemies on the field into the shared
/// IntegerReference.
/// </summary>
public class CheckIsEnemiesWithInfestationIAction : IImmediateAction
{
    IntegerReference _result;

    public CheckIsEnemiesWithInfestationIAction(IntegerReference result)
    {
        _result = result;
    }

    public void Execute(CombatStats stats)
    {
        _result.value = stats.GetEnemiesOnFieldInfestationValues();
    }
}
