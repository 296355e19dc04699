// An enemy taken off the field into a box: it keeps the enemy and, while connected, tries to unbox it
// each time one of its unbox handler's calls is posted.
public class BoxedEnemy
{
    public EnemyCombat enemy;
    public UnboxEnemyHandlerSO unboxHandler;

    public BoxedEnemy(EnemyCombat enemy, UnboxEnemyHandlerSO unboxHandler)
    {
        this.enemy = enemy;
        this.unboxHandler = unboxHandler;
    }

    public void SetUpUnboxConnection()
    {
        foreach (TriggerCalls trigger in unboxHandler.UnboxTriggers)
        {
            CombatManager.Instance.AddObserver(TryUnbox, trigger.ToString());
        }
    }

    public void RemoveUnboxConnection()
    {
        foreach (TriggerCalls trigger in unboxHandler.UnboxTriggers)
        {
            CombatManager.Instance.RemoveObserver(TryUnbox, trigger.ToString());
        }
    }

    private void TryUnbox(object sender, object args)
    {
        CombatManager.Instance.AddSubAction(new TryUnboxEnemyAction(enemy.ID));
    }
}
