// The targetting an ability's data names: the slots at the given offsets from the caster's slot, on the allies' or
// the opponents' side (offset 0 is the slot in front of the caster, or the caster's own slot for allies). The targets
// are slots, empty or not.
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "new_Targetting", menuName = "ScriptableObjects/Data/Targetting/By Slot Index", order = 1)]
public class Targetting_BySlot_Index : BaseCombatTargettingSO
{
    public bool getAllies;
    public bool getAllUnits;
    public int[] slotPointerDirections = new int[] { 0 };

    public override bool AreTargetAllies => getAllies;
    public override bool AreTargetSlots => true;

    public override TargetSlotInfo[] GetTargets(SlotsCombat slots, int casterSlotID, bool isCasterCharacter)
    {
        if (getAllUnits)
            return slots.GetAllUnitTargetSlots(getAllies == isCasterCharacter, false);

        List<TargetSlotInfo> targets = new List<TargetSlotInfo>();
        foreach (int direction in slotPointerDirections)
        {
            TargetSlotInfo target = getAllies ? slots.GetAllySlotTarget(casterSlotID, direction, isCasterCharacter)
                : slots.GetOpponentSlotTarget(casterSlotID, direction, isCasterCharacter);
            if (target != null)
                targets.Add(target);
        }
        return targets.ToArray();
    }
}
