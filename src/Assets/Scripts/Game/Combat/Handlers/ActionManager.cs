/*
 * Schedules combat actions in two queues: a flat UI queue, and a root queue whose actions are
 * walked depth first through their sub-actions before the next root starts. GetNextAction is the
 * single way to pull work; it returns the next UI action if one is queued, otherwise it advances
 * and returns the current action or null. Sub-actions attach to whichever action is current, so
 * they run after it and its earlier sub-actions. RequiredRootActions tracks required root actions
 * not yet moved past.
 */
using UnityEngine;

public class ActionManager
{
    private CombatAction CurrentAction;
    private CombatAction FirstAction;
    private CombatAction LastAction;
    /// <summary>
    /// Holds the last UI action handed out and is overwritten on every GetNextAction call, even
    /// with null.
    /// </summary>
    private CombatAction UIAction;
    private CombatAction FirstUIAction;
    private CombatAction LastUIAction;

    /// <summary>
    /// Incremented when a root action that must be solved is queued, and decremented when the
    /// manager moves past such an action in TryUpdateCurrentAction.
    /// </summary>
    public int RequiredRootActions 
    { 
        get; private set;
    }

    public void AddRootAction(CombatAction action)
    {
        action?.SetType(CombatActionType.Root);

        if (FirstAction == null)
        {
            FirstAction = action;
            LastAction = action;
        }
        else
        {
            LastAction?.ConnectAction(action);
            LastAction = action;
        }

        if (action != null && action.RequiresToBeSolved) 
            RequiredRootActions++;
    }
    /// <summary>
    /// Puts the action at the head of the root queue so it becomes the next root to run.
    /// </summary>
    public void AddPriorityRootAction(CombatAction action)
    {
        action?.SetType(CombatActionType.Root);

        if (FirstAction == null)
        {
            FirstAction = action;
            LastAction = action;
        }
        else
        {
            action?.ConnectAction(FirstAction);
            FirstAction = action;
        }

        if (action != null && action.RequiresToBeSolved)
            RequiredRootActions++;
    }

    /// <summary>
    /// With no current action, a sub-action is promoted to a priority root so it still runs next.
    /// </summary>
    public void AddSubAction(CombatAction action)
    {
        if (CurrentAction != null)
        {
            action?.SetType(CombatActionType.Sub);
            CurrentAction.AddSubAction(action);
        }
        else 
        {
            AddPriorityRootAction(action);
        }
    }
    public void AddPrioritySubAction(CombatAction action) 
    {
        if (CurrentAction != null)
        {
            action?.SetType(CombatActionType.Sub);
            CurrentAction.AddPrioritySubAction(action);
        }
        else
        {
            Debug.Log("Setting Priority Sub as Priority Root: " + action);
            AddPriorityRootAction(action);
        }
    }

    public void AddUIAction(CombatAction action)
    {
        action?.SetType(CombatActionType.UI);

        if (FirstUIAction == null)
        {
            FirstUIAction = action;
            LastUIAction = action;
        }
        else
        {
            LastUIAction?.ConnectAction(action);
            LastUIAction = action;
        }
    }

    /// <summary>
    /// Advances depth first. It moves to the current action's first sub-action; otherwise it climbs
    /// parents looking for a next sibling; when the climb reaches a root, it takes the next queued
    /// root. For example, root R with sub-actions S1→S2, where S1 has sub-action T, runs R, S1, T,
    /// S2 and then the next root.
    /// </summary>
    private void TryUpdateCurrentAction()
    {
        if (CurrentAction != null)
        {
            // The count only drops after the required root has been handed out and the manager
            // moves on from it.
            if (CurrentAction.Type == CombatActionType.Root && CurrentAction.RequiresToBeSolved)
                RequiredRootActions--;

            if (CurrentAction.FirstSubAction != null)
            {
                CurrentAction = CurrentAction.FirstSubAction;
            }
            else
            {
                CombatAction prevAction = CurrentAction;
                CurrentAction = null;

                // The loop stops at a root, because roots have no parent, so a root's NextAction
                // is never followed here; the next root comes from FirstAction instead.
                while (prevAction.ParentAction != null)
                {
                    if (prevAction.NextAction != null) 
                    {
                        CurrentAction = prevAction.NextAction;
                        break;
                    }
                    prevAction = prevAction.ParentAction;
                }
            }
        }

        if (CurrentAction == null)
        {
            CurrentAction = FirstAction;
        }

        // Dequeues only when a root is being started. If it was the last queued root, both ends of
        // the queue are cleared.
        if (CurrentAction == FirstAction)
        {
            if (FirstAction == LastAction)
            {
                FirstAction = null;
                LastAction = null;
            }
            else
                FirstAction = FirstAction?.NextAction;
        }
    }

    /// <summary>
    /// Pops the head of the UI queue into UIAction; when the queue is empty, UIAction becomes null.
    /// </summary>
    private void TryUpdateUIAction()
    {
        UIAction = FirstUIAction;
        if (FirstUIAction == LastUIAction)
        {
            FirstUIAction = null;
            LastUIAction = null;
        }
        else
            FirstUIAction = FirstUIAction?.NextAction;
    }


    /// <summary>
    /// Queued UI actions always come first, and the root/sub walk does not advance while any UI
    /// action is waiting.
    /// </summary>
    public CombatAction GetNextAction()
    {
        TryUpdateUIAction();

        if (UIAction != null)
        {
            return UIAction;
        }

        TryUpdateCurrentAction();
        return CurrentAction;
    }
}
