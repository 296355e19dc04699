/*
 * Turn taker on the timeline: it starts a turn with an ability slot, ends the turn, and answers
 * queries about ability slots and priority.
 */
using UnityEngine;

public interface ITurn
{
    bool CanTurnShowInTimeline { get; }

    // Do turn
    void StartTurn(int abilitySlot); 
    void EndTurn();

    /// <summary>
    /// Sprite shown for this unit's turn.
    /// </summary>
    Sprite UnitTurnSprite { get; }

    int[] GetNextAbilitySlotUsage();
    int GetSingleAbilitySlotUsage(int tryExcludeIndex);
    int GetTurnPriorityWithAbility(int abilitySlot);

    bool HasAbilityID(int abilitySlot);
    int SlotID { get; }
    int ID { get; }
}
