/*
 * Collects, for the character with the given ID, the slots that each effect of its selected
 * ability would target when aimed from the given slot, and keeps only the effects that have at
 * least one target.
 */
using System.Collections.Generic;
using UnityEngine;

//ACTIONS TRIGGERED ON CHARACTER TARGETING
public class OnCharacterAttackTargetShowcaseAction : IImmediateAction
{
    private int _ID;
    /// <summary>
    /// Origin slot passed to every GetTargets call.
    /// </summary>
    private int _slotID;

    public OnCharacterAttackTargetShowcaseAction(int ID, int slotID)
    {
        _ID = ID;
        _slotID = slotID;
    }

    public void Execute(CombatStats stats)
    {
        if (stats.TryGetCharacterOnField(_ID) == null)
        {
            Debug.Log("This should not be happening");
        }

        // The ability is picked by the SelectedAbility index that the combat UI stores for the
        // same ID.
        EffectInfo[] effectsToCheck = stats.TryGetCharacterOnField(_ID).CombatAbilities[stats.combatUI.TryGetCharacterInfo(_ID).SelectedAbility].ability.effects;
        List<EffectTargetInfo> effects = new();

        for (int i = 0; i < effectsToCheck.Length; i++)
        {
            if (effectsToCheck[i].targets == null)
                continue;

            var targets = effectsToCheck[i].targets.GetTargets(stats.combatSlots, _slotID, true);

            // Empty target arrays are dropped, so every entry in the list has at least one slot.
            if (targets.Length > 0)
            {
                effects.Add(new EffectTargetInfo(targets, null));
            }
        }

        for (int i = 0; i < effects.Count; i++)
        {
            foreach(var slot in effects[i].targets)
            {
            }
        }
    }
}
