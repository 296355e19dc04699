/*
 * Defines the three action kinds and the base combat action. Actions form a tree: each action
 * links to its next sibling and keeps a first/last list of sub-actions whose parent is set to
 * itself. Subclasses supply Execute as a coroutine, and RequiresToBeSolved is false unless
 * overridden.
 */
using System.Collections;
using UnityEngine;

public enum CombatActionType
{
    Root,
    Sub,
    UI
}

public abstract class CombatAction
{
    public CombatActionType Type { get; private set; } = CombatActionType.Root;
    public CombatAction ParentAction { get; private set; }
    public CombatAction NextAction { get; private set; }
    public CombatAction FirstSubAction { get; private set; }
    public CombatAction LastSubAction { get; private set; }

    public virtual bool RequiresToBeSolved
    {
        get { return false; }
    }

    public abstract IEnumerator Execute(CombatStats stats);

    public void SetType(CombatActionType combatActionType)
    {
        Type = combatActionType;
    }

    public void SetParent(CombatAction action)
    {
        ParentAction = action;
    }

    /// <summary>
    /// Inserts the action right after this one and re-links any existing next action behind it. For
    /// example, A→B becomes A→C→B.
    /// </summary>
    public void ConnectAction(CombatAction action)
    {
        if (NextAction != null)
            action.ConnectAction(NextAction);
        NextAction = action;
    }

    public void AddSubAction(CombatAction action)
    {
        action?.SetParent(this);
        if (FirstSubAction == null)
        {
            FirstSubAction = action;
            LastSubAction = action;
        }
        else
        {
            LastSubAction?.ConnectAction(action);
            LastSubAction = action;
        }
    }

    /// <summary>
    /// Places the action at the head of the sub-list. LastSubAction is left alone, so later appends
    /// still go to the tail.
    /// </summary>
    public void AddPrioritySubAction(CombatAction action) 
    { 
        action?.SetParent(this);
        if (FirstSubAction == null) 
        { 
            FirstSubAction = action; 
            LastSubAction = action; 
        }
        else
        {
            action?.ConnectAction(FirstSubAction);
            FirstSubAction = action;
        }
    }
}
