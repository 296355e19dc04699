/*
 * Stores a character's health after healing, plus the heal type and amount, and replays them on
 * the combat UI's heal display when executed.
 */
using Tools;
using System.Collections;

public class CharacterHealedUIAction : CombatAction
{
    private int _id;
    private int _currentHealth;
    private int _maxHealth;
    private int _totalAmount;
    private HealType _healType;

    public CharacterHealedUIAction(int id, int currentHealth, int maxHealth, int totalAmount, HealType healType)
    {
        _id = id;
        _currentHealth = currentHealth;
        _maxHealth = maxHealth;
        _totalAmount = totalAmount;
        _healType = healType;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // As with damage, the UI call takes the heal type before the amount, unlike the
        // constructor.
        yield return stats.combatUI.TryHealCharacter(_id, _currentHealth, _maxHealth, _healType, _totalAmount);
    }
}
