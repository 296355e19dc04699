/*
 * Sends a re-rolled enemy's changed timeline slots, with their previous and new ability IDs, to
 * the combat UI after shifting the slot indices down by one.
 */
using System.Collections;

public class UpdateReRolledSlotTimelineUIAction : CombatAction
{
    private int _enemyID;
    private int[] _modifiedTimelineIDs;
    private int[] _previousAbilityIDs;
    private int[] _newAbilityIDs;

    public UpdateReRolledSlotTimelineUIAction(int enemyID, int[] modifiedTimelineIDs, int[] previousAbilityIDs, int[] newAbilityIDs) 
    { 
        _enemyID = enemyID;
        _modifiedTimelineIDs = modifiedTimelineIDs;
        _previousAbilityIDs = previousAbilityIDs;
        _newAbilityIDs = newAbilityIDs;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        //We need to substract 1 from the index because the first slot is the player.
        for (int i = 0; i < _modifiedTimelineIDs.Length; i++)
        {
            // Arrays are held by reference, so the array given to the constructor is changed in
            // place. For example, index 3 becomes 2 both here and for whoever else holds that
            // array.
            _modifiedTimelineIDs[i] -= 1;
        }

        yield return stats.combatUI.UpdateTimelineReRolledSlots(_enemyID, _modifiedTimelineIDs, _previousAbilityIDs, _newAbilityIDs);
    }
}
