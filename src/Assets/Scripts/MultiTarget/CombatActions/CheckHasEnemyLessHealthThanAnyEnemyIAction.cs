/// <summary>
/// Sets the shared result to true when any enemy on the field has more than the given health, and
/// to false otherwise or with no enemies. For example, given 10, enemies at 8 and 12 give true.
/// </summary>
public class CheckHasEnemyLessHealthThanAnyEnemyIAction : IImmediateAction
{
    int _currentHealth;
    BooleanReference _result;

    public CheckHasEnemyLessHealthThanAnyEnemyIAction(BooleanReference result, int currentHealth)
    {
        _result = result;
        _currentHealth = currentHealth;
    }

    public void Execute(CombatStats stats)
    {
        foreach (var enemy in stats.EnemiesOnField.Values)
        {
            if(enemy.CurrentHealth > _currentHealth)
            {
                _result.value = true;
                return;
            }
        }

        _result.value = false;
    }
}
