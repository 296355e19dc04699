/*
 * Three room levels, Easy, Medium and Hard; Easy is zero and the default.
 */
using UnityEngine;

public enum EnemyRoomLevel
{
    Easy,
    Medium,
    Hard,
}
