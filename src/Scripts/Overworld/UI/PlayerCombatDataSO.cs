/*
 * Asset holding a player's turn data: the sprite shown for its turn and its priority.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_PlayerCombatData", menuName = "ScriptableObjects/Combat/PlayerCombatData", order = 1)]
public class PlayerCombatDataSO : ScriptableObject
{
    [Header("Turn Data")]
    public Sprite turnSprite;
    public PrioritySO priority;
}
