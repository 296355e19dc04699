using System.Collections;
using UnityEngine;
using System.Linq;

/// <summary>
/// An action meant for what happens when an enemy has to perform their turn
/// </summary>
public class EnemyTurnStartAction : CombatAction
{
    private int _enemyID;

    public EnemyTurnStartAction(int enemyID)
    {
        _enemyID = enemyID;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // set animation
        stats.combatUI.OnEnemyTurnUpdate(_enemyID, true);

        yield return null;
    }
}

/// <summary>
/// An action meant for what happens after an enemy has ended their turn
/// </summary>
public class EnemyTurnEndAction : CombatAction
{
    private int _enemyID;

    public EnemyTurnEndAction(int enemyID)
    {
        _enemyID = enemyID;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        EnemyCombat enemy = stats.TryGetEnemyOnField(_enemyID);

        // The enemy may have died or left the field during its turn. EnemyTurnEnd runs only for a
        // living enemy that is still on the field.
        if (enemy != null && enemy.IsAlive)
            enemy.EnemyTurnEnd();

        // reset animation
        stats.combatUI.OnEnemyTurnUpdate(_enemyID, false);

        yield return null;
    }
}

/// <summary>
/// An action meant for what happens when an enemy should die or has died
/// </summary>
public class EnemyDeathAction : CombatAction
{
    private int _enemyID;
    private IUnit _killer;
    private DeathType _deathType;


    public EnemyDeathAction(int enemyID, IUnit killer, DeathType deathType)
    {
        _enemyID = enemyID;
        _killer = killer;
        _deathType = deathType;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        EnemyCombat enemy = stats.TryGetEnemyOnField(_enemyID);

        // enemy doesn't exist
        if (enemy == null)
            yield break;

        // alive but health is above 0 - shouldn't happen
        if (enemy.IsAlive && enemy.CurrentHealth > 0)
            yield break;

        // enemy can't die - features like phases in bosses
        if (!enemy.CanUnitDie)
            yield break;

        // An ordinary death records the killer with the flag false. The Withering death uses a
        // null killer with the flag true.
        DeathReference deathReference = new DeathReference(_killer, false);

        //enemy dies
        enemy.EnemyDeath(deathReference, _deathType);

        //trigger enemy death in UI
        CombatManager.Instance.AddUIAction(new EnemyDeathUIAction(enemy.ID, playDeathSound: true));

        //remove enemy from field - but don't remove it completely
        stats.RemoveEnemy(_enemyID);

        // After each death, a Withering check is queued as a sub action, so the survivors are
        // checked once this death is done.
        CombatManager.Instance.AddSubAction(new EnemyWitheringAction());
    }
}

/// <summary>
/// An action meant for what happens when an enemy should die because of the Withering passive
/// </summary>
public class EnemyWitheringAction : CombatAction
{
    public override IEnumerator Execute(CombatStats stats)
    {
        // An empty field starts as false, so with no enemies left nobody withers.
        bool allHaveWithering = (stats.EnemiesOnField.Count > 0);

        var deadIDs = new System.Collections.Generic.List<int>();
        var deadIsCharacter = new System.Collections.Generic.List<bool>();
        var passiveNames = new System.Collections.Generic.List<string>();

        foreach (EnemyCombat enemy in stats.EnemiesOnField.Values)
        {
            // Enemies that are not alive are skipped; they neither block nor join the Withering
            // death.
            if (enemy.IsAlive)
            {
                // The first living enemy without a Withering passive that can trigger stops the
                // scan. The lists filled so far are then discarded.
                if (!enemy.ContainsPassiveAbility(PassiveAbilityTypes.Withering) || !enemy.CanPassiveTrigger)
                {
                    allHaveWithering = false;
                    break;
                }

                deadIsCharacter.Add(enemy.IsUnitCharacter);
                deadIDs.Add(enemy.ID);
                // The passive name is added once per dying enemy, keeping all three lists the same
                // length and in the same order.
                passiveNames.Add(PassiveAbilityTypes.Withering.ToString());
            }
        }

        // everyone present has Withering
        if (allHaveWithering)
        {
            DeathReference deathReference = new DeathReference(null, true);

            // If every enemy on the field is not alive, the check still passes, and this action is
            // queued with empty arrays.
            CombatManager.Instance.AddUIAction(new ShowMultiplePassiveInformationUIAction(deadIDs.ToArray(), deadIsCharacter.ToArray(), passiveNames.ToArray()));

            // The living enemies are copied to a list first, because RemoveEnemy changes
            // EnemiesOnField and the loop cannot enumerate it while it changes.
            var dying = stats.EnemiesOnField.Values.Where(e => e.IsAlive).ToList();
            foreach (EnemyCombat enemy in dying)
            {
                // Every withered enemy shares one DeathReference, so they all record the same null
                // killer and flag.
                enemy.EnemyDeath(deathReference, DeathType.Withering);
                CombatManager.Instance.AddUIAction(new EnemyDeathUIAction(enemy.ID, playDeathSound: true));
                stats.RemoveEnemy(enemy.ID);
            }
        }

        yield break;
    }
}

/// <summary>
/// An action meant for what happens when an enemy should play their death animation
/// </summary>
public class EnemyDeathUIAction : CombatAction
{
    private int _id;
    private bool _playDeathSound;

    public EnemyDeathUIAction(int id, bool playDeathSound)
    {
        _id = id;
        _playDeathSound = playDeathSound;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TryPlayEnemyDeathAnimation(_id, _playDeathSound);
    }
}

/// <summary>
/// An action meant for what happens when an enemy should play their fleeing animation
/// </summary>
public class EnemyFleetingUIAction : CombatAction
{
    private int _id;

    public EnemyFleetingUIAction(int id)
    {
        _id = id;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TryPlayEnemyFleeting(_id);
    }
}

/// <summary>
/// An action meant for what happens when an enemy should play their boxing animation
/// </summary>
public class BoxEnemyUIAction : CombatAction
{
    private int _id;

    public BoxEnemyUIAction(int id)
    {
        _id = id;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TryPlayEnemyBoxing(_id);
    }
}

/// <summary>
/// An action meant for what happens when 2 character in the combat slots (both) should swap positions
/// </summary>
public class EnemySlotsHaveSwappedUIAction : CombatAction
{
    private int[] _IDs;
    private int[] _newSlotIDs;
    private SwapType _swapType;

    public EnemySlotsHaveSwappedUIAction(int[] IDs, int[] newSlotIDs, SwapType swapType)
    {
        _IDs = IDs;
        _newSlotIDs = newSlotIDs;
        _swapType = swapType;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.SwapEnemies(_IDs, _newSlotIDs, _swapType);
    }
}

/// <summary>
/// An action meant for what happens after an enemy just got damaged
/// </summary>
public class EnemyDamagedUIAction : CombatAction
{
    int _ID;
    int _currentHealth;
    int _maxHealth;
    int _totalAmount;
    DamageType _dmgType;

    public EnemyDamagedUIAction(int id, int currentHealth, int maxHealth, int totalAmount, DamageType dmgType)
    {
        _ID = id;
        _currentHealth = currentHealth;
        _maxHealth = maxHealth;
        _totalAmount = totalAmount;
        _dmgType = dmgType;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TryDamageEnemy(_ID, _currentHealth, _maxHealth, _dmgType, _totalAmount);
    }
}

/// <summary>
/// An action meant for what happens after an enemy resisted being damaged
/// </summary>
public class EnemyNotDamagedUIAction : CombatAction
{
    int _ID;

    public EnemyNotDamagedUIAction(int id)
    {
        _ID = id;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TryNotDamageEnemy(_ID);
    }
}

/// <summary>
/// An action meant for what happens after an enemy just got healed
/// </summary>
public class EnemyHealedUIAction : CombatAction
{
    int _id;
    int _currentHealth;
    int _maxHealth;
    int _totalAmount;
    HealType _healType;

    public EnemyHealedUIAction(int id, int currentHealth, int maxHealth, int totalAmount, HealType healType)
    {
        _id = id;
        _currentHealth = currentHealth;
        _maxHealth = maxHealth;
        _totalAmount = totalAmount;
        _healType = healType;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TryHealEnemy(_id, _currentHealth, _maxHealth, _healType, _totalAmount);
    }
}

/// <summary>
/// An action meant for what happens after an enemy resisted being healed
/// </summary>
public class EnemyNotHealedUIAction : CombatAction
{
    int _id;
    int _totalAmount;
    HealType _healType;

    public EnemyNotHealedUIAction(int id, int totalAmount, HealType healType)
    {
        _id = id;
        _totalAmount = totalAmount;
        _healType = healType;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TryNotHealEnemy(_id, _healType, _totalAmount);
    }
}

/// <summary>
/// An action meant for what happens after an enemy just got changed to a new health color
/// </summary>
public class EnemyHealthColorChangeUIAction : CombatAction
{
    int _id;
    ManaColorSO _healthColor;

    public EnemyHealthColorChangeUIAction(int id, ManaColorSO healthColor)
    {
        _id = id;
        _healthColor = healthColor;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TryChangeEnemyHealthColor(_id, _healthColor);
    }
}

/// <summary>
/// An action meant for what happens when the maximum health of an enemy should change
/// </summary>
public class EnemyMaximumHealthChangeUIAction : CombatAction
{
    int _id;
    int _currentHealth;
    int _maxHealth;
    int _amount;

    public EnemyMaximumHealthChangeUIAction(int id, int currentHealth, int maxHealth, int amount)
    {
        _id = id;
        _currentHealth = currentHealth;
        _maxHealth = maxHealth;
        _amount = amount;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TryChangeEnemyMaxHealth(_id, _currentHealth, _maxHealth, _amount);
    }
}

/// <summary>
/// An action meant for what happens when a enemy status effect should be applied
/// </summary>
public class EnemyStatusEffectAppliedUIAction : CombatAction
{
    private int _id;
    private StatusEffectInfoSO _effectInfo;
    private string _effectText;
    private int _amount;
    private bool _asPositivity;

    public EnemyStatusEffectAppliedUIAction(int id, StatusEffectInfoSO effectInfo,
        string effectText, int amount, bool asPositivity)
    {
        _id = id;
        _effectInfo = effectInfo;
        _effectText = effectText;
        _amount = amount;
        _asPositivity = asPositivity;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        StatusFieldEffectPopUpType popUpType = _asPositivity ? StatusFieldEffectPopUpType.Positive : StatusFieldEffectPopUpType.Negative;

        yield return stats.combatUI.TryAddEnemyStatusEffect(_id, _effectInfo, _effectText, _amount, popUpType);
    }
}

/// <summary>
/// An action meant for what happens when a enemy status effect should be updated
/// </summary>
public class EnemyStatusEffectUpdatedUIAction : CombatAction
{
    private int _id;
    private int _currentStatusID;
    private string _effectText;
    private bool _playUpdateSound;
    private int _amount;
    private bool _asPositivity;

    public EnemyStatusEffectUpdatedUIAction(int id, int currentStatusID,
        string effectText, bool playUpdateSound, int amount, bool asPositivity)
    {
        _id = id;
        _currentStatusID = currentStatusID;
        _effectText = effectText;
        _playUpdateSound = playUpdateSound;
        _amount = amount;
        _asPositivity = asPositivity;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        StatusFieldEffectPopUpType popUpType = _asPositivity ? StatusFieldEffectPopUpType.Positive : StatusFieldEffectPopUpType.Negative;

        yield return stats.combatUI.TryUpdateEnemyStatusEffect(_id, _currentStatusID, _effectText, _playUpdateSound, _amount, popUpType);
    }
}

/// <summary>
/// An action meant for what happens when all enemy status effect should be updated
/// </summary>
public class EnemyStatusEffectUpdatedAllUIAction : CombatAction
{
    private int _id;
    private string[] _displayTexts;
    private int _amount;
    private bool _increasePositives;

    public EnemyStatusEffectUpdatedAllUIAction(int id, string[] displayTexts,
        int amount, bool increasePositives)
    {
        _id = id;
        _displayTexts = displayTexts;
        _amount = amount;
        _increasePositives = increasePositives;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        StatusFieldEffectPopUpType popUpType = _increasePositives ? StatusFieldEffectPopUpType.BuffTime : StatusFieldEffectPopUpType.DebuffTime;

        yield return stats.combatUI.TryUpdateAllEnemyStatusEffect(_id, _displayTexts, _amount, popUpType);
    }
}

/// <summary>
/// An action meant for what happens when a enemy status effect should be removed
/// </summary>
public class EnemyStatusEffectRemovedUIAction : CombatAction
{
    private int _id;
    private int _currentStatusID;

    public EnemyStatusEffectRemovedUIAction(int id, int currentStatusID)
    {
        _id = id;
        _currentStatusID = currentStatusID;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TryRemoveEnemyStatusEffect(_id, _currentStatusID);
    }
}

/// <summary>
/// An action meant for what happens when all enemy status effect should be removed and updated
/// </summary>
public class EnemyStatusEffectRemovedAndUpdatedAllUIAction : CombatAction
{
    private int _id;
    private int[] _updatedIDs;
    private string[] _updatedTexts;
    private int[] _sortedRemovedIDs;
    private bool _showInfo;

    public EnemyStatusEffectRemovedAndUpdatedAllUIAction(int id, int[] updatedIDs, string[] updatedTexts,
        int[] sortedRemovedIDs, bool showInfo)
    {
        _id = id;
        _updatedIDs = updatedIDs;
        _updatedTexts = updatedTexts;
        _sortedRemovedIDs = sortedRemovedIDs;
        _showInfo = showInfo;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TryRemoveAndUpdateAllEnemyStatusEffects(_id, _updatedIDs, _updatedTexts, _sortedRemovedIDs, _showInfo);
    }
}

/// <summary>
/// An action meant for what happens when a enemy should visually be spawned
/// </summary>
public class EnemySpawnUIAction : CombatAction
{
    private int _id;
    private SpawnType _spawnType;

    public EnemySpawnUIAction(int id, SpawnType spawnType)
    {
        _id = id;
        _spawnType = spawnType;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        EnemyCombat enemy = stats.TryGetEnemyOnField(_id);

        if (enemy == null)
            yield break;

        // The spawn type is forwarded only when the enemy is still on the field by the time this
        // runs.
        yield return stats.combatUI.SpawnEnemy(enemy, _spawnType);
    }
}

/// <summary>
/// An action meant for what happens when a enemy spawns gibs
/// </summary>
public class SpawnEnemyGibsUIAction : CombatAction
{
    int _enemyID;

    public SpawnEnemyGibsUIAction(int enemyID)
    {
        _enemyID = enemyID;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // The gib spawn is not awaited, so the action ends at once.
        stats.combatUI.TrySpawnEnemyGibs(_enemyID);

        yield break;
    }
}

/// <summary>
/// An action meant for what happens when a enemy is meant to be transformed
/// </summary>
public class EnemyTransformUIAction : CombatAction
{
    /// <summary>
    /// Like the character transform, this keeps the unit itself and skips the field lookup.
    /// </summary>
    EnemyCombat _enemy;
    ManaColorSO _newHealthColor;
    int _newCurrentHealth;
    int _newMaxHealth;

    public EnemyTransformUIAction(EnemyCombat enemy, ManaColorSO newHealthColor, int newCurrentHealth, int newMaxHealth)
    {
        _enemy = enemy;
        _newHealthColor = newHealthColor;
        _newCurrentHealth = newCurrentHealth;
        _newMaxHealth = newMaxHealth;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        stats.combatUI.TryTransformEnemy(_enemy, _newHealthColor, _newCurrentHealth, _newMaxHealth);
        yield break;
    }
}

/// <summary>
/// An action meant for what happens when a enemy unboxes themselves
/// </summary>
public class UnboxEnemyUIAction : CombatAction
{
    int _id;

    public UnboxEnemyUIAction(int id)
    {
        _id = id;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.UnboxEnemy(_id);
    }
}

/// <summary>
/// An action meant for what happens when a enemy changes their passive
/// </summary>
public class EnemyPassiveAbilityChangeUIAction : CombatAction
{
    int _id;
    BasePassiveAbilitySO[] _passives;

    public EnemyPassiveAbilityChangeUIAction(int id, BasePassiveAbilitySO[] passives)
    {
        _id = id;
        _passives = passives;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        //update passive list
        stats.combatUI.TryUpdateEnemyPassiveList(_id, _passives);
        // Only the enemy's passive list changes here; unlike the character version, no volatiles
        // update follows.
        yield break;
    }
}

/// <summary>
/// An action meant for what happens when a enemy is meant to add an attack
/// </summary>
public class EnemyAddAttackUIAction : CombatAction
{
    private int _id;
    private CombatAbility _attack;

    public EnemyAddAttackUIAction(int id, CombatAbility attack)
    {
        _id = id;
        _attack = attack;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        //add attack to ui
        stats.combatUI.TryAddEnemyAttack(_id, _attack);
        yield break;
    }
}

/// <summary>
/// An action meant for what happens when a enemy is meant to remove an attack
/// </summary>
public class EnemyRemoveAttackUIAction : CombatAction
{
    private int _id;
    private int _attackID;

    public EnemyRemoveAttackUIAction(int id, int attackID)
    {
        _id = id;
        _attackID = attackID;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        //remove attack from ui
        stats.combatUI.TryRemoveEnemyAttack(_id, _attackID);
        yield break;
    }
}

/// <summary>
/// An action meant for what happens when all attacks of a enemy should be updated on UI
/// </summary>
public class EnemyUpdateAllAttacksUIAction : CombatAction
{
    private int _id;
    private CombatAbility[] _allAttacks;

    public EnemyUpdateAllAttacksUIAction(int id, CombatAbility[] allAttacks)
    {
        _id = id;
        _allAttacks = allAttacks;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        //update all attacks on ui
        stats.combatUI.TryUpdateAllEnemyAttacks(_id, _allAttacks);
        yield break;
    }
}

/// <summary>
/// An action meant for what happens after a enemy is finalized - will setup certain visuals like grey out
/// </summary>
public class EnemyFinalizedUIAction : CombatAction
{
    private int _id;

    public EnemyFinalizedUIAction(int id)
    {
        _id = id;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // sets the finalize part of a enemy's UI
        stats.combatUI.TryFinalizeEnemy(_id);

        yield break;
    }
}

/// <summary>
/// An action meant for what happens after a enemy gets boxed, the enemy should finalize to show that it'll be faster
/// </summary>
public class BoxEnemyFinalizedUIAction : CombatAction
{
    private int _id;

    public BoxEnemyFinalizedUIAction(int id)
    {
        _id = id;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // sets the boxed part of a enemy's UI
        stats.combatUI.TryBoxEnemy(_id);

        yield break;
    }
}
