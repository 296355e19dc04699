// The player's place in the turn order: its turn opens each round (the party acts until the next turn button),
// and ending it lets the timeline go on to the enemies' turns.
using UnityEngine;

public class PlayerCombat : ITurn
{
    private PlayerCombatDataSO _data;

    public bool IsPlayerTurn { get; private set; }

    public PlayerCombat(PlayerCombatDataSO data)
    {
        _data = data;
    }

    #region ITurn

    public bool CanTurnShowInTimeline
    {
        get { return true; }
    }

    public Sprite UnitTurnSprite
    {
        get { return _data != null ? _data.turnSprite : null; }
    }

    //The player is not a unit on the field
    public int SlotID
    {
        get { return -1; }
    }

    public int ID
    {
        get { return -1; }
    }

    public void StartTurn(int abilitySlot)
    {
        IsPlayerTurn = true;
        CombatManager.Instance.AddRootAction(new PlayerTurnStartAction());
    }

    public void EndTurn()
    {
        //Only the player's own turn can be ended
        if (!IsPlayerTurn)
            return;

        IsPlayerTurn = false;
        CombatManager.Instance.AddRootAction(new PlayerTurnEndAction());
        CombatManager.Instance.AddRootAction(new NextTurnAction());
    }

    //The player's turn is a single turn that uses no enemy ability
    public int[] GetNextAbilitySlotUsage()
    {
        return new int[] { -1 };
    }

    public int GetSingleAbilitySlotUsage(int tryExcludeIndex)
    {
        return -1;
    }

    public int GetTurnPriorityWithAbility(int abilitySlot)
    {
        if (_data == null || _data.priority == null)
            return 0;

        return _data.priority.priorityValue;
    }

    public bool HasAbilityID(int abilitySlot)
    {
        return false;
    }

    #endregion
}
