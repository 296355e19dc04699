/*
 * Holds one grid move direction as an integer vector, zero by default.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "new_MoveDirection",
    menuName = "ScriptableObjects/Enums/MoveDirection",
    order = 1)]
public class MoveDirectionSO : ScriptableObject
{
    public Vector2Int value = Vector2Int.zero;
}
