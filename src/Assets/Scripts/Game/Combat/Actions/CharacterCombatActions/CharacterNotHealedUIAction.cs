/*
 * Sends a character's not-healed notice to the combat UI with the heal type and the attempted
 * amount, type first, and waits on the display routine.
 */
using Tools;
using System.Collections;

public class CharacterNotHealedUIAction : CombatAction
{
    private int _id;
    private int _totalAmount;
    private HealType _healType;

    public CharacterNotHealedUIAction(int id, int totalAmount, HealType healType)
    {
        _id = id;
        _totalAmount = totalAmount;
        _healType = healType;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.TryNotHealCharacter(_id, _healType, _totalAmount);
    }
}
