/*
 * Registers a status effect reduction block source on the combat stats. It then queues a UI action
 * that shows the item as used rather than consumed; StatusFieldReductionBlockDisconnectedAction
 * calls the matching remove method.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StatusEffectsReductionBlockConnectedAction : CombatAction
{
    private int _characterID;
    private string _itemName;

    public StatusEffectsReductionBlockConnectedAction(int characterID, string itemName)
    {
        _characterID = characterID;
        _itemName = itemName;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        stats.AddStatusEffectReductionBlockedSource();
        CombatManager.Instance.AddUIAction(new ShowItemInformationUIAction(_characterID, _itemName, false));

        yield break;
    }
}
