/*
 * Holds the actions that close an ability and those that respond to passive abilities being
 * connected, disconnected or triggered. Connected and Disconnected pairs apply and remove matching
 * effects: status effects, slot restrictors, timeline confusion sources and forbidden-fruit IDs.
 * Frail, Immortal, EndAbility and Fleeing look units up on the field by ID when they run, so a
 * unit that has left since queuing is skipped. Most popups run
 * ShowPassiveInformationUIAction.Execute inline, so the popup finishes before state changes. The
 * Confusion actions queue it instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tools;
using UnityEngine;

public class EndAbilityAction : CombatAction
{
    public int _unitID;
    public bool _isUnitCharacter;

    
    public EndAbilityAction(int unitID, bool isUnitCharacter)
    {
        _unitID = unitID;
        _isUnitCharacter = isUnitCharacter;
    }
    
    /// <summary>
    /// For a character, FinalizeAbilityActions runs whether or not it is alive, and
    /// AbilityHasFinished runs only if it is alive. A character missing from the field gets
    /// nothing. For an enemy that is missing or dead, a NextTurnAction is queued as a root action
    /// in place of AbilityHasFinished.
    /// </summary>
    public override IEnumerator Execute(CombatStats stats)
    {
        if(_isUnitCharacter)
        {
            CharacterCombat character = stats.TryGetCharacterOnField(_unitID);
            if(character != null)
            {
                if(character.IsAlive)
                {
                    character.AbilityHasFinished();
                }

                character.FinalizeAbilityActions();
            }
        }
        else
        {
            EnemyCombat enemy = stats.TryGetEnemyOnField(_unitID);
            if (enemy != null && enemy.IsAlive)
            {
                enemy.AbilityHasFinished();
            }
            else
            {
                CombatManager.Instance.AddRootAction(new NextTurnAction());
            }
        }

        yield return null;
    }
}

public class PerformPassiveAction : CombatAction
{
	object _sender;
	object _args;
    BasePassiveAbilitySO _passive;

    public PerformPassiveAction(BasePassiveAbilitySO passive, object sender, object args)
    {
        _passive = passive; 
		_sender = sender;
		_args = args;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // Equals(null) also skips a passive whose type reports itself as null, such as a destroyed
        // Unity object.
        if(_passive == null || _passive.Equals(null)) yield break;

		_passive.FinalizeTriggerPassive(_sender, _args);
    }
}

public class InfantileTriggeredAction : CombatAction
{
	int _id;
	bool _isUnitCharacter;
    public InfantileTriggeredAction(int id, bool isUnitCharacter)
    {
	    _id = id;
		_isUnitCharacter = isUnitCharacter; 
    }

    public override IEnumerator Execute(CombatStats stats)
    {
		// parentals and parentalAbilitySlots are parallel lists. ids, areCharacters and
		// passiveNames are also parallel, but carry the infantile unit itself at index 0. With two
		// parental enemies, ids has 3 entries and parentals has 2.
		List<EnemyCombat> parentals = new List<EnemyCombat>();
		List<int> parentalAbilitySlots = new List<int>();

		//Add Self
		List<int> ids = new List<int>(); 
		List<bool> areCharacters = new List<bool>();

		areCharacters.Add(_isUnitCharacter);
		ids.Add(_id);

        List<string> passiveNames = new List<string>();
        passiveNames.Add(PassiveAbilityTypes.Infantile.ToString());

		foreach(EnemyCombat enemy in stats.EnemiesOnField.Values)
        {
            if(enemy.IsAlive && enemy.CanPassiveTrigger)
            {
                for (int i = 0; i < enemy.PassiveAbilities.Count; i++)
                {
                    if(enemy.PassiveAbilities[i].type == PassiveAbilityTypes.Parental)
                    {
                        ParentalPassiveAbility parental = enemy.PassiveAbilities[i]
                            as ParentalPassiveAbility;

                        // Only an ability ID above zero counts, so an enemy whose lookup gives
                        // zero or less adds no extra turn.
                        int parentalID = enemy.GetLastAbilityIDFromName(parental.ParentalAbilityName);
						
                        if(parentalID > 0)
                        {
                            parentals.Add(enemy);
							parentalAbilitySlots.Add(parentalID);

							areCharacters.Add(enemy.IsUnitCharacter);
							ids.Add(enemy.ID);
                            passiveNames.Add(PassiveAbilityTypes.Parental.ToString());
                        }
						// The break sits outside the ID check. Each enemy's first Parental passive
						// is the only one considered, even when its ID was rejected.
						break;
                    }
                }                 
            }
        }

		// With no qualifying parental nothing is shown, not even the infantile unit's own popup.
		if(parentals.Count > 0)
		{
			ShowMultiplePassiveInformationUIAction show 
                = new ShowMultiplePassiveInformationUIAction(ids.ToArray(),
                areCharacters.ToArray(), passiveNames.ToArray());
			
			yield return show.Execute(stats);

			// The popup is awaited first, then the timeline gets one extra turn per parental with
			// the matching ability slot.
			stats.timeline.AddExtraEnemyTurns(parentals, parentalAbilitySlots);
		}
    }
}

public class ConstrinctingMoveAction : IImmediateAction
{
    int _oldSlot;
    int _newSlot;
    int _size;
    bool _applyToCharacters;

    public ConstrinctingMoveAction(int oldSlot, int newSlot, int size,
        bool applyToCharacters)
    {
		_oldSlot = oldSlot;
		_newSlot = newSlot;
        _size = size;
        _applyToCharacters = applyToCharacters;
    }

    public void Execute(CombatStats stats)
    {
        // The restrictor is detached from the old span first, so the effect is moved to the new
        // slots rather than left on both.
        stats.combatSlots.DettachSlotStatusRestrictor(_oldSlot,
            _applyToCharacters, SlotStatusEffectType.Constricted, _size);

		Constricted_SlotStatusEffect constricted = 
			new Constricted_SlotStatusEffect(_newSlot, 0, 1);
		SlotStatusEffectInfoSO info; 

		// Builds a new effect and gives it the info stored for its type in the slot status
		// database before applying it.
		stats.slotStatusEffectDataBase.TryGetValue(constricted.EffectType,
            out info);
		constricted.SetEffectInformation(info);

        stats.combatSlots.ApplySlotStatusEffect(_newSlot,
			_applyToCharacters, 0, constricted, _size);
    }
}

public class ConstrictedConnectedAction : CombatAction
{
	int _unitID;
	bool _isUnitCharacter;
    int _unitSlotID;
    int _unitSize;

    public ConstrictedConnectedAction(int unitID, bool isUnitCharacter,
        int unitSlotID, int unitSize)
    {
        _unitID = unitID;
        _isUnitCharacter = isUnitCharacter;
        _unitSlotID = unitSlotID;
        _unitSize = unitSize;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        ShowPassiveInformationUIAction show 
			= new ShowPassiveInformationUIAction(_unitID, _isUnitCharacter,
            PassiveAbilityTypes.Constricting.ToString());

		yield return show.Execute(stats);

		Constricted_SlotStatusEffect constricted 
			= new Constricted_SlotStatusEffect(_unitSlotID, 0, 1);
		SlotStatusEffectInfoSO info; 

		stats.slotStatusEffectDataBase.TryGetValue(constricted.EffectType,
            out info);
		constricted.SetEffectInformation(info);

		// The constriction goes on the side opposite the unit, starting at its slot and covering
		// unitSize slots.
		stats.combatSlots.ApplySlotStatusEffect(_unitSlotID,
            !_isUnitCharacter, 0, constricted, _unitSize);
	}
}

public class ConstrictedDisconnectedAction : CombatAction
{
    int _unitSlotID;
    bool _isUnitCharacter;
    int _unitSize;

    public ConstrictedDisconnectedAction(int unitSlotID, bool isUnitCharacter, int unitSize)
    {
        _unitSlotID = unitSlotID;
        _isUnitCharacter = isUnitCharacter;
        _unitSize = unitSize;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        Debug.Log($"Constricted Disconnected. Slot {_unitSlotID}, IsChara {_isUnitCharacter}, Size {_unitSize}");

        // Detaches from the same opposite-side span, so it needs the slot and size that were used
        // when the effect was connected.
        stats.combatSlots.DettachSlotStatusRestrictor(_unitSlotID,
            !_isUnitCharacter, SlotStatusEffectType.Constricted, _unitSize);

		yield return null;
	}
}

public class FrailConnectedAction : CombatAction
{
	int _unitID;
	bool _isUnitCharacter;

    public FrailConnectedAction(int unitID, bool isUnitCharacter)
    {
        _unitID = unitID;
        _isUnitCharacter = isUnitCharacter;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        IUnit unit;
        if(_isUnitCharacter)
        {
            unit = stats.TryGetCharacterOnField(_unitID);
        }
        else
        {
            unit = stats.TryGetEnemyOnField(_unitID);
        }

        // A dead or missing unit gets neither the popup nor the effect.
        if(unit != null && unit.IsAlive)
        {
            ShowPassiveInformationUIAction show 
			    = new ShowPassiveInformationUIAction(_unitID, _isUnitCharacter,
                PassiveAbilityTypes.Enfeebled.ToString());

		    yield return show.Execute(stats);

            Frail_StatusEffect frail = new Frail_StatusEffect(0, 1);

		    StatusEffectInfoSO info; 

		    stats.statusEffectDataBase.TryGetValue(frail.EffectType, out info);
		    frail.SetEffectInformation(info);

            // The popup shows the Enfeebled passive name, while the effect applied is Frail.
            unit.ApplyStatusEffect(frail, 0);
        }
	}
}

public class FrailDisconnectedAction : CombatAction
{
	int _toID;
	bool _toCharacter;

	public FrailDisconnectedAction(int toID, bool toCharacter)
	{
		_toID = toID;
		_toCharacter = toCharacter;
	}

	public override IEnumerator Execute(CombatStats stats)
	{
		IUnit unit;
		if (_toCharacter)
		{
			unit = stats.TryGetCharacterOnField(_toID);
		}
		else
		{
			unit = stats.TryGetEnemyOnField(_toID);
		}

		// Only a live unit on the field has its Frail restrictor detached.
		if (unit != null && unit.IsAlive)
		{
			unit.DettachStatusRestrictor(StatusEffectType.Frail);
		}

		yield break;
	}
}

public class ImmortalConnectedAction : CombatAction
{
	int _unitID;
	bool _isUnitCharacter;

	public ImmortalConnectedAction(int unitID, bool isUnitCharacter)
	{
		_unitID = unitID;
		_isUnitCharacter = isUnitCharacter;
	}

	public override IEnumerator Execute(CombatStats stats)
	{
		IUnit unit;
		if (_isUnitCharacter)
		{
			unit = stats.TryGetCharacterOnField(_unitID);
		}
		else
		{
			unit = stats.TryGetEnemyOnField(_unitID);
		}

		if (unit != null && unit.IsAlive)
		{
			ShowPassiveInformationUIAction show
				= new ShowPassiveInformationUIAction(_unitID, _isUnitCharacter,
				PassiveAbilityTypes.Immortal.ToString());

			yield return show.Execute(stats);

			DivineProtection_StatusEffect divine = new DivineProtection_StatusEffect(0, 1);

			StatusEffectInfoSO info;

			stats.statusEffectDataBase.TryGetValue(divine.EffectType, out info);
			divine.SetEffectInformation(info);

			// Applies Divine Protection after the Immortal popup has finished.
			unit.ApplyStatusEffect(divine, 0);
		}
	}
}

public class ImmortalDisconnectedAction : CombatAction
{
	int _toID;
	bool _toCharacter;

	public ImmortalDisconnectedAction(int toID, bool toCharacter)
	{
		_toID = toID;
		_toCharacter = toCharacter;
	}

	public override IEnumerator Execute(CombatStats stats)
	{
		IUnit unit;
		if (_toCharacter)
		{
			unit = stats.TryGetCharacterOnField(_toID);
		}
		else
		{
			unit = stats.TryGetEnemyOnField(_toID);
		}

		if (unit != null && unit.IsAlive)
		{
			// Only a live unit on the field has its Divine Protection restrictor detached.
			unit.DettachStatusRestrictor(StatusEffectType.DivineProtection);
		}

		yield break;
	}
}

public class ConfusionConnectedAction : CombatAction
{
    int _unitID;
    bool _isUnitCharacter;

    public ConfusionConnectedAction(int unitID, bool isUnitCharacter)
    {
        _unitID = unitID;
        _isUnitCharacter = isUnitCharacter;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // The state is read before the source is added, so the popup and timeline refresh happen
        // only on the change from unconfused to confused. A second source added while already
        // confused changes nothing visible.
        bool wasPreviouslyConfused = stats.timeline.IsConfused;

        stats.timeline.AddConfusionSource();

        if(!wasPreviouslyConfused)
        {
            CombatManager.Instance.AddUIAction(
                new ShowPassiveInformationUIAction(_unitID, _isUnitCharacter,
                PassiveAbilityTypes.Confusion.ToString()));

            TurnUIInfo[] info = stats.timeline.RoundTurnUIInfo;

            // The timeline is redrawn and its pointer reset only when round turn info exists.
            // Populate is queued before the pointer update.
            if (info != null)
            {
                CombatManager.Instance.AddUIAction(
                    new PopulateTimelineUIAction(info));

                CombatManager.Instance.AddUIAction(
                    new UpdateTimelinePointerUIAction(stats.timeline.CurrentTurn));
            }
        }

        yield break;
    }
}

public class ConfusionDisconnectedAction : CombatAction
{
    int _unitID;
    bool _isUnitCharacter;

    public ConfusionDisconnectedAction(int unitID, bool isUnitCharacter)
    {
        _unitID = unitID;
        _isUnitCharacter = isUnitCharacter;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        stats.timeline.RemoveConfusionSource();

        // The UI updates only when this removal leaves the timeline unconfused. Removing one of
        // several sources stays silent.
        if (!stats.timeline.IsConfused)
        {
            CombatManager.Instance.AddUIAction(
                new ShowPassiveInformationUIAction(_unitID, _isUnitCharacter,
                PassiveAbilityTypes.Confusion.ToString()));

            TurnUIInfo[] info = stats.timeline.RoundTurnUIInfo;

            if(info != null)
            {
                CombatManager.Instance.AddUIAction(
                    new PopulateTimelineUIAction(info));

                CombatManager.Instance.AddUIAction(
                    new UpdateTimelinePointerUIAction(stats.timeline.CurrentTurn));
            }
        }

        yield break;
    }
}

public class OverexertTriggeredAction : IImmediateAction
{
    int _unitID;
    bool _isUnitCharacter;

    public OverexertTriggeredAction(int unitID, bool isUnitCharacter)
    {
        _unitID = unitID;
        _isUnitCharacter = isUnitCharacter;
    }

    public void Execute(CombatStats stats)
    {
        // On a character this passive only logs an error and changes nothing.
        if(_isUnitCharacter)
        {
            Debug.LogError("Character has Overexert");
        }
        else
        {
            EnemyCombat enemy = stats.TryGetEnemyOnField(_unitID);

            if(enemy == null) return;

            // Removes one random turn belonging to this enemy from the timeline.
            stats.timeline.TryRemoveRandomEnemyTurns(enemy, 1);
        }
    }
}

public class FormlessTriggeredAction : IImmediateAction
{
    int _unitID;
    bool _isUnitCharacter;

    public FormlessTriggeredAction(int unitID, bool isUnitCharacter)
    {
        _unitID = unitID;
        _isUnitCharacter = isUnitCharacter;
    }

    public void Execute(CombatStats stats)
    {
        if(_isUnitCharacter)
        {
            Debug.LogError("Character has Formless");
        }
        else
        {
            EnemyCombat enemy = stats.TryGetEnemyOnField(_unitID);

            if (enemy == null) return;

            // Rerolls one random turn of this enemy instead of removing it.
            stats.timeline.TryReRollRandomEnemyTurns(enemy, 1);
        }
    }
}

public class FleetingUnitAction : CombatAction
{
    int _unitID;
    bool _isUnitCharacter;

    public FleetingUnitAction(int unitID, bool isUnitCharacter)
    {
        _unitID = unitID;
        _isUnitCharacter = isUnitCharacter;
    }

    /// <summary>
    /// The teardown runs in a fixed order: passives, status effects, wearable (characters only),
    /// the flee itself, then the UI action queued with the unit's ID. Removal from stats comes
    /// last. A unit missing from the field causes nothing.
    /// </summary>
    public override IEnumerator Execute(CombatStats stats)
    {

        if (_isUnitCharacter)
		{
			CharacterCombat character = stats.TryGetCharacterOnField(_unitID);

			if (character == null) yield break;

			character.DisconnectPassives();

			character.RemoveAllStatusEffects(false);

			character.RemoveAndDisconnectAllPassiveAbilities(false);

            character.DettachWearable();

			character.FleeCharacter();

			CombatManager.Instance.AddUIAction(
				new CharacterFleetingUIAction(character.ID));

            stats.RemoveCharacter(_unitID);
        }
		else
		{
			EnemyCombat enemy = stats.TryGetEnemyOnField(_unitID);

			if (enemy == null) yield break;

			enemy.DisconnectPassives();

			enemy.RemoveAllStatusEffects(false);

            // Enemies get FinalizationEnd instead of the character's passive removal and wearable
            // detach.
            enemy.FinalizationEnd(false);

			enemy.FleeEnemy();

            CombatManager.Instance.AddUIAction(
                new EnemyFleetingUIAction(enemy.ID));

            stats.RemoveEnemy(_unitID);
		}

        yield break;
    }
}

public class ForbiddenFruitConnectedAction : CombatAction
{
    int _unitID;
    bool _isUnitCharacter;
    bool _isFirstType;

    public ForbiddenFruitConnectedAction(int unitID, bool isUnitCharacter,
        bool isFirstType)
    {
        _unitID = unitID;
        _isUnitCharacter = isUnitCharacter;
        _isFirstType = isFirstType;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
		// Only enemies are tracked, and a character's forbidden fruit is ignored. isFirstType
		// picks which of the two kinds the ID is registered under.
		if (!_isUnitCharacter)
        {
            stats.AddEnemyForbiddenFruitID(_unitID, _isFirstType);
		}

		yield break;
	}
}

public class ForbiddenFruitDisconnectedAction : CombatAction
{
	int _unitID;
	bool _isUnitCharacter;
    bool _isFirstType;

	public ForbiddenFruitDisconnectedAction(int unitID, bool isUnitCharacter,
        bool isFirstType)
	{
		_unitID = unitID;
		_isUnitCharacter = isUnitCharacter;
        _isFirstType = isFirstType;
	}

	public override IEnumerator Execute(CombatStats stats)
	{
        // This must pass the same isFirstType as the connect did, or the ID is removed under the
        // other kind.
        if (!_isUnitCharacter)
        {
            stats.RemoveEnemyForbiddenFruitID(_unitID, _isFirstType);
        }

		yield break;
	}
}
