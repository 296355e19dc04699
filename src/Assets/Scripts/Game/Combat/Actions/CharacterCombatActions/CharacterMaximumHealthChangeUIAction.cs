/*
 * Carries a character's current health, new maximum health and the change amount to the combat
 * UI's max-health display, and yields to that routine until it is done.
 */
using Tools;
using System.Collections;

public class CharacterMaximumHealthChangeUIAction : CombatAction
{
    private int _id;
    private int _currentHealth;
    private int _maxHealth;
    private int _amount;

    public CharacterMaximumHealthChangeUIAction(int id, int currentHealth, int maxHealth, int amount)
    {
        _id = id;
        _currentHealth = currentHealth;
        _maxHealth = maxHealth;
        _amount = amount;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TryChangeCharacterMaxHealth(_id, _currentHealth, _maxHealth, _amount);
    }
}
