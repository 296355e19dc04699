/*
 * Shows a title and description through the combat UI's 2D showcase and yields its routine; no
 * unit or sound is involved.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class ShowTriggerInformationUIAction : CombatAction
{
    private string _title;
    private string _description;

    public ShowTriggerInformationUIAction(string title, string description)
    {
        _title = title;
        _description = description;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.Showcase2DInformation(_title, _description);
    }
}
