/*
 * Shows several passive information entries in one call with the panel pop-up sound, yielding the
 * UI routine. The ID, side and name arrays are passed on as given, with no length check here.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowMultiplePassiveInformationUIAction : CombatAction
{
    private int[] _id;
    private bool[] _isUnitCharacter;
    private string[] _passiveName;

    public ShowMultiplePassiveInformationUIAction(int[] id, bool[] isUnitCharacter, string[] passiveName)
    {
        _id = id;
        _isUnitCharacter = isUnitCharacter;
        _passiveName = passiveName;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.ShowMultiplePassiveInformation(_id, _isUnitCharacter, _passiveName, stats.audioController.panelPopUpSound);
    }
}
