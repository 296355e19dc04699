/*
 * Queues copies of the caster's character as combat sub-actions, each carrying the caster's
 * current abilities, current health, a name addition and a configured rank; it fails with zero
 * exit unless the caster is a character found on the field.
 */
using UnityEngine;
[CreateAssetMenu(fileName = "CopySpawnCharacterAnywhere_new_Effect", menuName = "ScriptableObjects/Data/Effects/Spawn Copy Character Anywhere", order = 1)]
public class CopyCasterAndSpawnCharacterAnywhereEffect : EffectSO
{
    public override bool PerformEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] targets, bool areTargetSlots, int entryVariable, out int exitAmount)
    {
        exitAmount = 0;
        if (!caster.IsUnitCharacter)
        {
            return false;
        }
        CharacterCombat characterCast = stats.TryGetCharacterOnField(caster.ID);
        if (characterCast == null)
        {
            return false;
        }
        CharacterSO character = characterCast.Character;
        // Zero or negative entryVariable queues nothing but still returns true, with entryVariable
        // as the exit amount.
        for (int i = 0; i < entryVariable; i++)
        {
            CombatManager.Instance.AddSubAction(new SpawnCharacterAction(character, -1, false, _nameAddition, _rank, characterCast.FirstAbility, characterCast.SecondAbility, characterCast.CurrentHealth));
        }
        exitAmount = entryVariable;
        return true;
    }

    [Header("Rank Data")]
    [SerializeField] private int _rank;
    [SerializeField] private string _nameAddition = "Not";
}
