using UnityEngine;

public enum OverworldRoomState
{
    None, // This ensures nothing happens outside of exploration
    EnemyNear,
    NPCNear,
}
