/*
 * Shows field effects on character or enemy slots. Each UI action picks the character or enemy
 * variant of a combatUI coroutine from its side flag, forwards its stored values and yields it, so
 * the action ends with the animation. A positivity flag chooses the popup type. The last action
 * updates the slot swap state immediately instead of through a coroutine.
 */
using System.Collections;
using UnityEngine;

public class SlotStatusEffectAppliedUIAction : CombatAction
{
	int _slotId;
    bool _isCharacter;
    string _effectText;
	SlotStatusEffectInfoSO _effectInfo;
	int _amount;
    bool _asPositivity;

    public SlotStatusEffectAppliedUIAction(int slotId, bool isCharacter,
		string effectText, SlotStatusEffectInfoSO effectInfo, int amount,
        bool asPositivity)
	{
		_slotId = slotId;
		_isCharacter = isCharacter;
        _effectText = effectText;
        _effectInfo = effectInfo;
		_amount = amount;
        _asPositivity = asPositivity;
	}

	public override IEnumerator Execute(CombatStats stats)
	{
        // A positive flag shows the amount as a positive popup. Otherwise it is shown as negative.
        StatusFieldEffectPopUpType popUpType
            = _asPositivity ? StatusFieldEffectPopUpType.PositiveValue
            : StatusFieldEffectPopUpType.NegativeValue;

		if(_isCharacter)
        {
            yield return stats.combatUI.AddCharacterSlotFieldEffect(_slotId, _effectInfo,
                _effectText, _amount, popUpType);
        }
        else
        {
            yield return stats.combatUI.AddEnemySlotFieldEffect(_slotId, _effectInfo,
                _effectText, _amount, popUpType);
        }
	}
}

public class SlotStatusEffectUpdatedUIAction : CombatAction
{
	int _slotId;
	bool _isCharacter;
	int _currentStatusID;
    string _effectText;
    bool _useSpecialSound;
    int _amount;
    bool _asPositivity;
    bool _justWaitPopUpTime;

	public SlotStatusEffectUpdatedUIAction(int slotId, bool isCharacter,
		int currentStatusID, string effectText, bool useSpecialSound, int amount,
        bool asPositivity, bool justWaitPopUpTime)
	{
		_slotId = slotId;
		_isCharacter = isCharacter;
		_currentStatusID = currentStatusID;
        _effectText = effectText;
        _useSpecialSound = useSpecialSound;
        _amount = amount;
        _asPositivity = asPositivity;
        _justWaitPopUpTime = justWaitPopUpTime;
	}

	public override IEnumerator Execute(CombatStats stats)
	{
        // The effect is addressed by its current status ID, and the special-sound and wait-only
        // flags are passed to combatUI unchanged.
        StatusFieldEffectPopUpType popUpType 
            = _asPositivity? StatusFieldEffectPopUpType.PositiveValue 
            : StatusFieldEffectPopUpType.NegativeValue;

		if (_isCharacter)
		{
			yield return stats.combatUI.UpdateCharacterSlotFieldEffect(_slotId,
				_currentStatusID, _effectText, _useSpecialSound, _amount,
                popUpType, _justWaitPopUpTime);
		}
		else
		{
			yield return stats.combatUI.UpdateEnemySlotFieldEffect(_slotId,
			    _currentStatusID, _effectText, _useSpecialSound, _amount,
                popUpType, _justWaitPopUpTime);
		}
	}
}

public class SlotStatusEffectUpdatedAllUIAction : CombatAction
{
    int _slotId;
    bool _isCharacter;
    string[] _displayTexts;
    int _amount;
    bool _increasePositives;

    public SlotStatusEffectUpdatedAllUIAction(int slotId, bool isCharacter,
        string[] displayTexts, int amount, bool increasePositives)
    {
        _slotId = slotId;
        _isCharacter = isCharacter;
        _displayTexts = displayTexts;
        _amount = amount;
        _increasePositives = increasePositives;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // A single amount and one display text per effect update every field effect on the slot.
        // The flag chooses whether positives swap up or down.
        StatusFieldEffectPopUpType popType 
            = _increasePositives ? StatusFieldEffectPopUpType.SwapPositivesUp
            : StatusFieldEffectPopUpType.SwapPositivesDown;
        
        if (_isCharacter)
        {
            yield return stats.combatUI.UpdateAllCharacterSlotFieldEffect(_slotId,
                _displayTexts, _amount, popType);
        }
        else
        {
            yield return stats.combatUI.UpdateAllEnemySlotFieldEffect(_slotId,
                _displayTexts, _amount, popType);
        }
    }
}

public class SlotStatusEffectRemovedUIAction : CombatAction
{
	int _slotId;
	bool _isCharacter;
	int _currentStatusID;

	public SlotStatusEffectRemovedUIAction(int slotId, bool isCharacter,
		int currentStatusID)
	{
		_slotId = slotId;
		_isCharacter = isCharacter;
		_currentStatusID = currentStatusID;
	}

	public override IEnumerator Execute(CombatStats stats)
	{
		if (_isCharacter)
		{
			// Removes the effect with the given status ID from the slot's display.
			yield return stats.combatUI.RemoveCharacterSlotFieldEffect(_slotId,
				_currentStatusID);
		}
		else
		{
			yield return stats.combatUI.RemoveEnemySlotFieldEffect(_slotId,
				_currentStatusID);
		}
	}
}

public class UpdateSlotSwapStateImmediateAction : IImmediateAction
{
    bool _inSwapState;
    int _swappingSlot;

    public UpdateSlotSwapStateImmediateAction(bool inSwapState, int swappingSlot)
    {
        _inSwapState = inSwapState;
        _swappingSlot = swappingSlot;
    }

    public void Execute(CombatStats stats)
    {
        // Forwards the swap state and swapping slot straight to the UI without queuing, so it
        // takes effect as soon as Execute is called.
        stats.combatUI.UpdateSlotSwapState(_inSwapState, _swappingSlot);
    }
}
