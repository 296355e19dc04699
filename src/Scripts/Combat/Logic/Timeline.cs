// The combat's turn order. Each round is the player's turn first, then the enemies' turns: one a time each enemy
// would use an ability (its attacks per turn and extra attacks), ordered by priority with ties in random order.
// Effects and passives add, remove, re-roll or hide enemy turns; every change is sent to the timeline UI.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Timeline
{
    #region Data

    private PlayerCombat _player;
    private List<EnemyCombat> _enemies = new List<EnemyCombat>();
    private int _confusionSources;

    /// <summary>
    /// The turns of the current round, the player's turn is always the first one
    /// </summary>
    public List<TurnInfo> Round { get; private set; } = new List<TurnInfo>();

    /// <summary>
    /// Index in the round of the turn being played, -1 before the first turn of the round
    /// </summary>
    public int CurrentTurn { get; private set; } = -1;

    public bool IsConfused
    {
        get { return _confusionSources > 0; }
    }

    /// <summary>
    /// The UI information of every enemy turn of the round, null if no round has been generated yet
    /// </summary>
    public TurnUIInfo[] RoundTurnUIInfo
    {
        get
        {
            if (Round.Count <= 0)
                return null;

            List<TurnUIInfo> turns = new List<TurnUIInfo>();
            for (int i = 0; i < Round.Count; i++)
            {
                if (Round[i].isPlayer)
                    continue;

                turns.Add(GenerateTurnUIInfo(i));
            }

            return turns.ToArray();
        }
    }

    #endregion

    public Timeline(PlayerCombat player)
    {
        _player = player;
    }

    #region Round Flow

    public void GenerateNewTimeline()
    {
        Round.Clear();
        Round.Add(new TurnInfo(_player, -1, true));

        List<TurnInfo> enemyTurns = new List<TurnInfo>();
        foreach (EnemyCombat enemy in _enemies)
        {
            if (!enemy.IsAlive)
                continue;

            foreach (int abilitySlot in enemy.GetNextAbilitySlotUsage())
            {
                enemyTurns.Add(new TurnInfo(enemy, abilitySlot, false));
            }
        }

        //Shuffle first so the ordering by priority leaves equal priorities in random order
        for (int i = enemyTurns.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            TurnInfo temp = enemyTurns[i];
            enemyTurns[i] = enemyTurns[j];
            enemyTurns[j] = temp;
        }

        Round.AddRange(enemyTurns.OrderByDescending(turn => turn.turnUnit.GetTurnPriorityWithAbility(turn.abilitySlot)));
        CurrentTurn = -1;

        CombatManager.Instance.AddUIAction(new PopulateTimelineUIAction(RoundTurnUIInfo));
        CombatManager.Instance.AddRootAction(new NextTurnAction());
    }

    /// <summary>
    /// Goes to the next turn of the round, or ends the round and prepares a new one
    /// </summary>
    public void TurnFinished()
    {
        CurrentTurn++;

        while (CurrentTurn < Round.Count && !CanTurnBePlayed(Round[CurrentTurn]))
        {
            CurrentTurn++;
        }

        if (CurrentTurn >= Round.Count)
        {
            //No round has been played yet at the start of combat
            if (Round.Count > 0)
            {
                CombatManager.Instance.AddRootAction(new TimelineEndReachedAction());
            }

            CombatManager.Instance.AddRootAction(new GenerateNewTimelineAction());
            return;
        }

        CombatManager.Instance.AddUIAction(new UpdateTimelinePointerUIAction(CurrentTurn));
        CombatManager.Instance.AddRootAction(new StartTurnAction(Round[CurrentTurn]));
    }

    private bool CanTurnBePlayed(TurnInfo turn)
    {
        if (turn.isPlayer)
            return true;

        EnemyCombat enemy = turn.turnUnit as EnemyCombat;
        return enemy != null && enemy.IsAlive && _enemies.Contains(enemy);
    }

    #endregion

    #region Enemies

    /// <summary>
    /// The enemy takes part in the timeline from the next round on
    /// </summary>
    public void AddEnemyToTimeline(EnemyCombat enemy)
    {
        if (enemy == null || _enemies.Contains(enemy))
            return;

        _enemies.Add(enemy);
    }

    /// <summary>
    /// Takes the enemy out of the timeline with all of its turns of this round
    /// </summary>
    public void RemoveEnemyFromTimeline(EnemyCombat enemy)
    {
        if (enemy == null)
            return;

        _enemies.Remove(enemy);

        List<int> turns = new List<int>();
        for (int i = 0; i < Round.Count; i++)
        {
            if (!Round[i].isPlayer && Round[i].turnUnit == enemy)
                turns.Add(i);
        }

        RemoveTurns(turns);
    }

    #endregion

    #region Turn Modifications

    /// <summary>
    /// Removes the enemy's next turns of the round and, if it had any, fills the round with the turns of its new abilities
    /// </summary>
    public bool TryRemoveAllNextEnemyTurns(EnemyCombat enemy)
    {
        List<int> turns = GetNextEnemyTurns(enemy);

        if (!RemoveTurns(turns))
            return false;

        List<TurnInfo> newTurns = new List<TurnInfo>();
        foreach (int abilitySlot in enemy.GetNextAbilitySlotUsage())
        {
            newTurns.Add(new TurnInfo(enemy, abilitySlot, false));
        }

        AddTurns(newTurns);
        return true;
    }

    /// <summary>
    /// Removes the enemy's next turns whose ability it no longer has or has forgotten
    /// </summary>
    public bool TryRemoveNextForgottenAbilityIDs(EnemyCombat enemy)
    {
        List<int> turns = new List<int>();
        foreach (int turnID in GetNextEnemyTurns(enemy))
        {
            int abilitySlot = Round[turnID].abilitySlot;

            if (!enemy.HasAbilityID(abilitySlot) || enemy.ForgottenAbilityNames.Contains(enemy.Abilities[abilitySlot].ability.abilityName))
                turns.Add(turnID);
        }

        return RemoveTurns(turns);
    }

    public bool TryRemoveRandomEnemyTurns(EnemyCombat enemy, int amount)
    {
        List<int> nextTurns = GetNextEnemyTurns(enemy);
        List<int> turns = new List<int>();

        for (int i = 0; i < amount && nextTurns.Count > 0; i++)
        {
            int index = Random.Range(0, nextTurns.Count);
            turns.Add(nextTurns[index]);
            nextTurns.RemoveAt(index);
        }

        return RemoveTurns(turns);
    }

    /// <summary>
    /// Changes the ability of random next turns of the enemy, trying to use a different one
    /// </summary>
    public bool TryReRollRandomEnemyTurns(EnemyCombat enemy, int amount)
    {
        List<int> nextTurns = GetNextEnemyTurns(enemy);

        List<int> modifiedTurns = new List<int>();
        List<int> previousAbilities = new List<int>();
        List<int> newAbilities = new List<int>();

        for (int i = 0; i < amount && nextTurns.Count > 0; i++)
        {
            int index = Random.Range(0, nextTurns.Count);
            int turnID = nextTurns[index];
            nextTurns.RemoveAt(index);

            TurnInfo turn = Round[turnID];
            int newAbility = enemy.GetSingleAbilitySlotUsage(turn.abilitySlot);

            if (newAbility < 0 || newAbility == turn.abilitySlot)
                continue;

            modifiedTurns.Add(turnID);
            previousAbilities.Add(turn.abilitySlot);
            newAbilities.Add(newAbility);
            turn.abilitySlot = newAbility;
        }

        if (modifiedTurns.Count <= 0)
            return false;

        CombatManager.Instance.AddUIAction(new UpdateReRolledSlotTimelineUIAction(enemy.ID, modifiedTurns.ToArray(),
            previousAbilities.ToArray(), newAbilities.ToArray()));

        return true;
    }

    /// <summary>
    /// Adds at the end of the round the given amount of turns of the enemy, each with a newly picked ability
    /// </summary>
    public bool TryAddNewExtraEnemyTurns(EnemyCombat enemy, int amount)
    {
        if (enemy == null || !enemy.IsAlive || !_enemies.Contains(enemy))
            return false;

        List<TurnInfo> newTurns = new List<TurnInfo>();
        for (int i = 0; i < amount; i++)
        {
            int abilitySlot = enemy.GetSingleAbilitySlotUsage(-1);

            if (abilitySlot >= 0)
                newTurns.Add(new TurnInfo(enemy, abilitySlot, false));
        }

        return AddTurns(newTurns);
    }

    /// <summary>
    /// Adds at the end of the round a turn for each enemy with the given ability slot
    /// </summary>
    public void AddExtraEnemyTurns(List<EnemyCombat> enemies, List<int> abilitySlots)
    {
        List<TurnInfo> newTurns = new List<TurnInfo>();
        for (int i = 0; i < enemies.Count && i < abilitySlots.Count; i++)
        {
            EnemyCombat enemy = enemies[i];

            if (enemy.IsAlive && _enemies.Contains(enemy) && enemy.HasAbilityID(abilitySlots[i]))
                newTurns.Add(new TurnInfo(enemy, abilitySlots[i], false));
        }

        AddTurns(newTurns);
    }

    /// <summary>
    /// Removes every enemy turn that is still to be played this round
    /// </summary>
    public bool TryClearTimeline()
    {
        List<int> turns = new List<int>();
        for (int i = CurrentTurn + 1; i < Round.Count; i++)
        {
            if (!Round[i].isPlayer)
                turns.Add(i);
        }

        return RemoveTurns(turns);
    }

    #endregion

    #region Confusion

    public void AddConfusionSource()
    {
        _confusionSources++;
    }

    public void RemoveConfusionSource()
    {
        _confusionSources = Mathf.Max(0, _confusionSources - 1);
    }

    #endregion

    #region Helpers

    private TurnUIInfo GenerateTurnUIInfo(int roundID)
    {
        TurnInfo turn = Round[roundID];
        bool isSecret = IsConfused || !turn.turnUnit.CanTurnShowInTimeline;

        //The UI timeline does not count the player's slot
        return new TurnUIInfo(roundID - 1, turn.turnUnit.ID, turn.abilitySlot, isSecret);
    }

    private List<int> GetNextEnemyTurns(EnemyCombat enemy)
    {
        List<int> turns = new List<int>();
        if (enemy == null)
            return turns;

        for (int i = CurrentTurn + 1; i < Round.Count; i++)
        {
            if (!Round[i].isPlayer && Round[i].turnUnit == enemy)
                turns.Add(i);
        }

        return turns;
    }

    private bool RemoveTurns(List<int> turns)
    {
        if (turns.Count <= 0)
            return false;

        int[] sortedTurns = turns.Distinct().OrderByDescending(turn => turn).ToArray();
        bool pointerMoved = false;

        foreach (int turn in sortedTurns)
        {
            Round.RemoveAt(turn);

            if (turn <= CurrentTurn)
            {
                CurrentTurn--;
                pointerMoved = true;
            }
        }

        CombatManager.Instance.AddUIAction(new RemoveSlotTimelineUIAction(RoundTurnUIInfo, sortedTurns));

        if (pointerMoved)
        {
            CombatManager.Instance.AddUIAction(new UpdateTimelinePointerUIAction(CurrentTurn));
        }

        return true;
    }

    private bool AddTurns(List<TurnInfo> newTurns)
    {
        //Turns are only added to a round in play
        if (newTurns.Count <= 0 || Round.Count <= 0)
            return false;

        int firstNewTurn = Round.Count;
        Round.AddRange(newTurns);

        TurnUIInfo[] addedTurns = new TurnUIInfo[newTurns.Count];
        for (int i = 0; i < newTurns.Count; i++)
        {
            addedTurns[i] = GenerateTurnUIInfo(firstNewTurn + i);
        }

        CombatManager.Instance.AddUIAction(new AddedSlotsTimelineUIAction(addedTurns));
        return true;
    }

    #endregion
}
