/*
 * Movement pattern asset: an ordered array of steps, each a direction asset with a times count
 * that defaults to 1.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_OverworldMovementPattern", menuName = "ScriptableObjects/Overworld/MovementPattern", order = 1)]
public class OverworldMovementPatternSO : ScriptableObject
{
    public PatternMove[] moves;
}

[System.Serializable]
public class PatternMove
{
    public MoveDirectionSO direction;
    public int times = 1;
}
