/*
 * Holds the inspector-set definition of one enemy: name, grid size, priority, abilities and
 * passives, health and its color, visuals, enter and exit effects, FMOD sound events and loot.
 */
using FMODUnity;
using UnityEngine;

[CreateAssetMenu(fileName = "new_EnemyData", menuName = "ScriptableObjects/Data/Enemy", order = 1)]
public class EnemySO : ScriptableObject
{
    [Header("Main Variables")]
    public string enemyName;
    /// <summary>
    /// Number of consecutive combat slots the enemy fills, which the bundle generators fit into a
    /// five-slot grid.
    /// </summary>
    public int size;
    public PrioritySO priority;

    [Header("Abilities and Passives")]
    public BaseAbilitySelectorSO abilitySelector;
    public EnemyAbilityInfo[] abilities;
    public BasePassiveAbilitySO[] passiveAbilities;

    [Header("Health")]
    public int health;
    public ManaColorSO healthColor;

    [Header("Sprites and animations")]
    public EnemyInFieldLayout enemyTemplate;
    public RuntimeAnimatorController enemyAnimator;
    public Sprite enemySprite;
    public Sprite enemyOverworldSprite;
    public Sprite enemyOWCorpseSprite;

    [Header("Special Effects")]
    public EffectInfo[] enterEffects;
    public EffectInfo[] exitEffects;

    [Header("Sounds")]
    [EventRef]
    public string damageSound;
    [EventRef]
    public string deathSound;

    [Header("Loot")]
    public EnemyLoot enemyLoot;
}
