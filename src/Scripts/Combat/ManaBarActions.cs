/*
 * Changes mana bars and animates those changes. The immediate actions move or add mana in the bar
 * data at once. Most of the UI actions only forward their stored arguments to a stats.combatUI
 * coroutine and yield it, so each one lasts as long as that animation. AddLuckyManaAction rolls
 * against the chance held on stats and, on a hit, queues the lucky-mana UI action before adding
 * mana. The lucky percentage and colour UI actions read their values from stats when they run, not
 * when they are created.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SendYellowManaToManaBarAction : IImmediateAction
{
    public void Execute(CombatStats stats)
    {
		// While player input is locked the request is dropped, not deferred, and only a log line
		// records it.
		if (stats.PlayerInputLocked)
		{
			Debug.Log("LOCKED YELLOW");
			return;
		}
        // Takes the first yellow mana off the yellow bar. When that bar gives back null, the main
        // bar is left unchanged.
        ManaColorSO mana = stats.YellowManaBar.ConsumeFirstMana(null, "");

        if(mana != null)
        {
            stats.MainManaBar.AddMana(mana, null);
        }
	}
}

public class AddManaToManaBarAction : IImmediateAction
{
    ManaColorSO _mana;
    int _amount;
    bool _isGeneratorCharacter;
    int _id;

    public AddManaToManaBarAction(ManaColorSO mana, 
        int amount, bool isGeneratorCharacter, int id)
    {
        _mana = mana;
        _amount = amount;
        _isGeneratorCharacter = isGeneratorCharacter;
        _id = id;
    }

    public void Execute(CombatStats stats)
    {
        // A null colour, or one that cannot generate mana, adds nothing. In that case no jump
        // information is built for the unit either.
        if (_mana != null && _mana.canGenerateMana)
        {
            JumpAnimationInformation jumpInfo 
                = stats.GenerateUnitJumpInformation(_id, _isGeneratorCharacter);

            // The whole amount is added in one call, with jump information taken from the
            // generating unit's ID and side.
            stats.MainManaBar.AddManaAmount(_mana, _amount, jumpInfo);
        }
    }
}

public class AddManaSlotUIAction : CombatAction
{
    ManaBarType _manaBarType;
    int _slot;
    ManaColorSO _mana;
    JumpAnimationInformation _jumpInfo;

    public AddManaSlotUIAction(ManaBarType manaBarType, int slot, ManaColorSO mana,
        JumpAnimationInformation jumpInfo)
    {
        _manaBarType = manaBarType;
        _slot = slot;
        _mana = mana;
        _jumpInfo = jumpInfo;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // Execute yields the UI coroutine, so this action finishes only when that coroutine does.
        yield return stats.combatUI.AddManaToManaBar(_manaBarType, _slot, _mana, _jumpInfo);
    }
}

public class AddManaToVariousSlotsUIAction : CombatAction
{
    ManaBarType _manaBarType;
    int[] _slots;
    ManaColorSO _mana;
    JumpAnimationInformation _jumpInfo;

    public AddManaToVariousSlotsUIAction(ManaBarType manaBarType, int[] slots, ManaColorSO mana,
        JumpAnimationInformation jumpInfo)
    {
        _manaBarType = manaBarType;
        _slots = slots;
        _mana = mana;
        _jumpInfo = jumpInfo;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // One mana colour is shown filling every slot in the array, and the array is passed
        // through unchanged.
        yield return stats.combatUI.AddManaToManaBarVariousTimes(_manaBarType, _slots, _mana, _jumpInfo); 
    }
}

public class AddVariousManaToVariousSlotsUIAction : CombatAction
{
    ManaBarType _manaBarType;
    int[] _slots;
    ManaColorSO[] _mana;
    JumpAnimationInformation _jumpInfo;

    public AddVariousManaToVariousSlotsUIAction(ManaBarType manaBarType, int[] slots, ManaColorSO[] mana,
        JumpAnimationInformation jumpInfo)
    {
        _manaBarType = manaBarType;
        _slots = slots;
        _mana = mana;
        _jumpInfo = jumpInfo;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // The slots and colours arrays are handed over as a pair, and how they are matched up is
        // left to combatUI.
        yield return stats.combatUI.AddVariousManaToManaBar(_manaBarType, _slots, _mana, _jumpInfo); 
    }
}

public class ModifyManaSlotsUIAction : CombatAction
{
    ManaBarType _manaBarType;
    int[] _slots;
    ManaColorSO[] _mana;

    public ModifyManaSlotsUIAction(ManaBarType manaBarType, int[] slots, ManaColorSO[] mana)
    {
        _manaBarType = manaBarType;
        _slots = slots;
        _mana = mana;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // The new colours are supplied by whoever builds this action. This call only displays them
        // on the given slots.
        yield return stats.combatUI.RandomizeManaSlots(_manaBarType, _slots, _mana); 
    }
}

public class ConsumeManaSlotUIAction : CombatAction
{
    ManaBarType _manaBarType;
    int _slot;
    JumpAnimationInformation _jumpInfo;
    string _manaSound;

    public ConsumeManaSlotUIAction(ManaBarType manaBarType, int slot, JumpAnimationInformation jumpInfo,
        string manaSound)
    {
        _manaBarType = manaBarType;
        _slot = slot;
        _jumpInfo = jumpInfo;	
        _manaSound = manaSound;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // The sound name travels with the removal so the UI can play it while the slot empties.
        yield return stats.combatUI.RemoveManaFromManaBar(_manaBarType, _slot, _jumpInfo,
            _manaSound);
    }
}

public class ConsumeVariousManaSlotsUIAction : CombatAction
{
    ManaBarType _manaBarType;
    int[] _slots;
    JumpAnimationInformation _jumpInfo;
    string _manaSound;

    public ConsumeVariousManaSlotsUIAction(ManaBarType manaBarType, int[] slots, JumpAnimationInformation jumpInfo,
        string manaSound)
    {
        _manaBarType = manaBarType;
        _slots = slots;
        _jumpInfo = jumpInfo;
        _manaSound = manaSound;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // Every slot in the array is emptied in one UI coroutine, sharing a single jump info and
        // sound.
        yield return stats.combatUI.RemoveVariousManaFromManaBar(_manaBarType, _slots, _jumpInfo,
            _manaSound);
    }
}

public class AddLuckyManaAction : CombatAction
{
    public override IEnumerator Execute(CombatStats stats)
    {
        // When the main bar is full there is no roll at all, and no UI action is queued.
        if (stats.MainManaBar.IsManaBarFull) yield break;

        int percentage = stats.LuckyManaPercentage; 
        int amount = stats.LuckyManaAmount;

        int maxValue = Tools.Utils.luckyBlueMaxPercentage;

        // Random.Range with int arguments returns 0 up to maxValue minus one, so the chance is
        // percentage out of maxValue. For example, with maxValue 100 and percentage 10, rolls 0 to
        // 9 succeed, 10 out of 100. A percentage at or above maxValue always succeeds, and one at
        // or below zero never does.
        if (Random.Range(0, maxValue) < percentage)
        {
            // The lucky-mana effect is queued to the manager rather than played here, so it takes
            // its turn in the UI queue.
            CombatManager.Instance.AddUIAction(new AddLuckyManaUIAction());

			// The jump info is tied to the lucky-mana position in the UI instead of a unit slot.
			JumpAnimationInformation jumpInfo = new JumpAnimationInformation(
                true, stats.combatUI.LuckyManaPosition);

			stats.MainManaBar.AddManaAmount(stats.LuckyManaColor, amount, jumpInfo);

            yield break;
        }

        yield break;
    }
}

public class AddLuckyManaUIAction : CombatAction
{
    public override IEnumerator Execute(CombatStats stats)
    {
        stats.combatUI.PlayLuckyMana();

		// Starts the effect and waits a single frame. It does not wait for the effect to end.
		yield return null; 
    }
}

public class UpdateLuckyManaPercentageUIAction : CombatAction
{
    public override IEnumerator Execute(CombatStats stats)
    {
	    // Uses the percentage as it stands when this action runs, so later changes queued before
	    // it are reflected.
	    stats.combatUI.TryUpdateLuckyManaPercentage(stats.LuckyManaPercentage);

		yield return null;
    }
}

public class UpdateLuckyManaColorUIAction : CombatAction
{
    public override IEnumerator Execute(CombatStats stats)
    {
	    stats.combatUI.TryUpdateLuckyManaColor(stats.LuckyManaColor);

		yield return null;
    }
}

public class AddManaToOverflowUIAction : CombatAction
{
    ManaColorSO _mana;
    JumpAnimationInformation _jumpInfo;

    public AddManaToOverflowUIAction(ManaColorSO mana, JumpAnimationInformation jumpInfo)
    {
        _mana = mana;
        _jumpInfo = jumpInfo;	
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.AddManaToOverflow(_mana, _jumpInfo); 
    }
}

public class AddVariousManaToOverflowUIAction : CombatAction
{
    ManaColorSO _mana;
    int _amount;
    JumpAnimationInformation _jumpInfo;

    public AddVariousManaToOverflowUIAction(ManaColorSO mana, int amount, JumpAnimationInformation jumpInfo)
    {
        _mana = mana;
        _amount = amount;
        _jumpInfo = jumpInfo;	
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // Adds amount copies of one colour to the overflow display in a single coroutine.
        yield return stats.combatUI.AddVariousManaToOverflow(_mana, _amount, _jumpInfo); 
    }
}

public class RemoveOverflowManaUIAction : CombatAction
{
    int _amount;

    public RemoveOverflowManaUIAction(int amount)
    {
        _amount = amount;	
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // Removes a given count from the overflow display. DepleteOverflowManaUIAction below takes
        // no count and empties it.
        yield return stats.combatUI.RemoveOverflowMana(_amount); 
    }
}

public class DepleteOverflowManaUIAction : CombatAction
{
    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.combatUI.DepleteOverflowMana(); 
    }
}
