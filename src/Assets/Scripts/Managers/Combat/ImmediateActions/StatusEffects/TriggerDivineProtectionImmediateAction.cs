/*
 * Spreads damage aimed at one unit over the other living units on its side that do not have Divine
 * Protection themselves, then sets the shared damage reference to zero. With no such unit, the
 * damage value is left as it was.
 */
using System.Collections.Generic;
using UnityEngine;

public class TriggerDivineProtectionImmediateAction : IImmediateAction
{
    private IUnit _attackedUnit;
    private IntegerReference _damageReference;
    public TriggerDivineProtectionImmediateAction(IUnit attackedUnit, IntegerReference damageReference)
    {
        _attackedUnit = attackedUnit;
        _damageReference = damageReference;
    }

    public void Execute(CombatStats stats)
    {
        List<IUnit> otherUnits = new List<IUnit>();
        if (_attackedUnit.IsUnitCharacter)
        {
            foreach(CharacterCombat character in stats.CharactersOnField.Values)
            {
                if(!character.IsAlive || character.ID == _attackedUnit.ID || character.ContainsStatusEffect(StatusEffectType.DivineProtection))
                {
                    continue;
                }
                otherUnits.Add(character);
            }
        }
        else
        {
            foreach(EnemyCombat enemy in stats.EnemiesOnField.Values)
            {
                if (!enemy.IsAlive || enemy.ID == _attackedUnit.ID || enemy.ContainsStatusEffect(StatusEffectType.DivineProtection))
                {
                    continue;
                }
                otherUnits.Add(enemy);
            }
        }

        if(otherUnits.Count > 0)
        {
            float damage = _damageReference.value;
            while (otherUnits.Count > 0 && damage > 0)
            {
                // Each pass deals the ceiling of the remaining damage divided by the units left to
                // one random unit, then removes that unit. Example: 10 damage over 3 units deals
                // 4, then 3, then 3. With 1 damage over 3 units, one unit takes 1 and the loop
                // stops.
                int splittedDamage = Mathf.CeilToInt(damage / otherUnits.Count);

                int unitIndex = Random.Range(0, otherUnits.Count);
                IUnit randomUnit = otherUnits[unitIndex];
                otherUnits.RemoveAt(unitIndex);

                randomUnit.Damage(splittedDamage, null, DeathType.DivineProtection, -1, false, false, true, DamageType.DivineProtection);

                damage -= splittedDamage;
            }

            _damageReference.value = 0;
        }
    }
}
