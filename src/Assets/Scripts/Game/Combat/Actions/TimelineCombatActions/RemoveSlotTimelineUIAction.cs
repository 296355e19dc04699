using System.Collections;
using Tools;

public class RemoveSlotTimelineUIAction : CombatAction
{
    private TurnUIInfo[] _enemyTurns;
    private int[] _sortedSlotUIIndexs;

    public RemoveSlotTimelineUIAction(TurnUIInfo[] enemyTurns, int[] sortedSlotUIIndexs)
    {
        _enemyTurns = enemyTurns;
        _sortedSlotUIIndexs = sortedSlotUIIndexs;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        //We need to substract 1 from the index because the first slot is the player.
        for (int i = 0;  i < _sortedSlotUIIndexs.Length; i++)
        {
            // The caller's array is changed in place, so running this action twice shifts the
            // indices twice.
            _sortedSlotUIIndexs[i] -= 1;
        }

        yield return stats.combatUI.RemoveTimelineSlotsFromEndToStart(_enemyTurns, _sortedSlotUIIndexs);
    }
}
