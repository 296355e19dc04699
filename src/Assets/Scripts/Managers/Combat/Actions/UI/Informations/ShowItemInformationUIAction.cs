/*
 * Shows an item's information panel for the given unit ID and yields the UI routine. A consumed
 * item plays the itemConsumed sound and any other item plays itemUsed; itemConsumed defaults to
 * false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShowItemInformationUIAction : CombatAction
{
    private int _id;
    private string _itemName;
    private bool _itemConsumed;

    public ShowItemInformationUIAction(int id, string itemName, bool itemConsumed = false)
    {
        _id = id;
        _itemName = itemName;
        _itemConsumed = itemConsumed;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        string sound = _itemConsumed ? stats.audioController.itemConsumed : stats.audioController.itemUsed;
        yield return stats.combatUI.ShowItemInformation(_id, _itemName, _itemConsumed, sound);
    }
}
