using System.Collections;
using UnityEngine;

/// <summary>
/// An action meant for what happens when a characters attack should consume mana: mana gets consumed here but damage doesn't happen until the FinalizeAbilityCostAction is used
/// </summary>
public class StartAbilityCostAction : CombatAction
{
    int _characterID;
    FilledManaCost[] _filledCost;

    public StartAbilityCostAction(int characterID, FilledManaCost[] filledCost)
    {
        _characterID = characterID;
        _filledCost = filledCost;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        var character = stats.TryGetCharacterOnField(_characterID);
        var characterUI = stats.combatUI.TryGetCharacterInfo(_characterID);

        // If the character or its UI entry is missing, no mana is consumed and no cost damage is
        // queued.
        if (character == null || characterUI == null)
            yield break;

        // The cost damage comes from the ability currently selected in the character's UI and is
        // worked out before any mana is consumed.
        int costDamage = character.CalculateAbilityCostsDamage(characterUI.SelectedAbility, _filledCost);
        // The damage is queued as a root action. Consuming mana and taking the damage happen at
        // separate points in the queue.
        CombatManager.Instance.AddRootAction(new FinalizeAbilityCostAction(_characterID, costDamage));

        JumpAnimationInformation jumpInformation = new JumpAnimationInformation(true, stats.combatUI.PerformAttackPosition);
        string manaConsumedSFX = stats.audioController.manafilledConsumedSound;

        // Both mana bars get the same filled cost, jump animation and sound.
        stats.YellowManaBar.ConsumeFromFilledMana(_filledCost, jumpInformation, manaConsumedSFX);
        stats.MainManaBar.ConsumeFromFilledMana(_filledCost, jumpInformation, manaConsumedSFX);

        yield break;
    }
}

/// <summary>
/// An action meant for what happens when a characters attack should do its costdamage: root action
/// </summary>
public class FinalizeAbilityCostAction : CombatAction
{
    public int _characterID;
    public int _costDamage;

    public override bool RequiresToBeSolved => true;

    public FinalizeAbilityCostAction(int characterID, int costDamage)
    {
        _characterID = characterID;
        _costDamage = costDamage;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // A cost of zero or less ends the action early, without looking up the character.
        if (_costDamage <= 0)
            yield break;

        var character = stats.TryGetCharacterOnField(_characterID);

        // A character that has left the field takes no cost damage.
        if (character != null)
        {
            // The adjusted amount is written back into the field, so afterwards it holds the
            // damage actually dealt.
            _costDamage = character.FinalizeCostDamage(_costDamage);
            // A death here is recorded as a mana cost death.
            character.ManaDamage(_costDamage, true, DeathType.ManaCost);
        }
    }
}
