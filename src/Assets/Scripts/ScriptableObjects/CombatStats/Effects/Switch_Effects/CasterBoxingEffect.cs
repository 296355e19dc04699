/*
 * Boxes the caster, as long as it is an enemy and an unbox handler is assigned. The boxing itself
 * is delegated to stats.TryBoxEnemy, whose result is returned. exitAmount always stays 0.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "CasterBoxing_new_Effect",
    menuName = "ScriptableObjects/Data/Effects/Caster Boxing", order = 1)]
public class CasterBoxingEffect : EffectSO
{
    [SerializeField] private UnboxEnemyHandlerSO _unboxHandler;
    public override bool PerformEffect(
        CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        
        // The second test also catches a Unity object that is destroyed but not yet null as a C#
        // reference.
        if (_unboxHandler == null ||  _unboxHandler.Equals(null))
        {
            return false;
        }

        bool result;
        // Characters are never boxed; only the enemy path calls into stats.
        if (caster.IsUnitCharacter)
            result = false;
        else
            result = stats.TryBoxEnemy(caster.ID, _unboxHandler);

        return result;
    }
}
