/*
 * Shows the named attack's information panel for a character or an enemy, with the panel pop-up
 * sound. The UI routine's enumerator is yielded to whatever drives this action rather than started
 * here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowAttackInformationUIAction : CombatAction
{
    private int _id;
    private bool _isUnitCharacter;
    private string _attackName;

    public ShowAttackInformationUIAction(int id, bool isUnitCharacter, string attackName)
    {
        _id = id;
        _isUnitCharacter = isUnitCharacter;
        _attackName = attackName;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.ShowAttackInformation(_id, _isUnitCharacter, _attackName, stats.audioController.panelPopUpSound);
    }
}
