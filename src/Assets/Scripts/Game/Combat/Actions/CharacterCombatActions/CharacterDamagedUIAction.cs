/*
 * Stores a character's health after taking damage, plus the damage type and amount, when built,
 * and on execution hands them to the combat UI's damage display and waits on that routine.
 */
using Tools;
using System.Collections;

public class CharacterDamagedUIAction : CombatAction
{
    private int _ID;
    private int _currentHealth;
    private int _maxHealth;
    private int _totalAmount;
    private DamageType _dmgType;

    public CharacterDamagedUIAction(int id, int currentHealth, int maxHealth, int totalAmount, DamageType dmgType)
    {
        _ID = id;
        _currentHealth = currentHealth;
        _maxHealth = maxHealth;
        _totalAmount = totalAmount;
        _dmgType = dmgType;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // The UI call takes the damage type before the total amount, the reverse of the
        // constructor's order.
        yield return stats.combatUI.TryDamageCharacter(_ID, _currentHealth, _maxHealth, _dmgType, _totalAmount);
    }
}
