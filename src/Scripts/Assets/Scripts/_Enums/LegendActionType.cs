/*
 * Input legend entries: legend, move, accept, cancel and one extra action.
 */
using UnityEngine.InputSystem;

public enum LegendActionType
{
    Legend, Move, Accept, Cancel, Action1
}
