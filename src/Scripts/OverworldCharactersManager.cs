/*
 * Shows the party's overworld sprites in two pools, one for characters that move and one for
 * characters that stay put, each under its own holder transform. InitializeManager runs first to
 * set the zone and give every character this manager. SetPartyCharacters then hides everyone and
 * fills slots by party index. AlignToWorldPosition parents both holders to the world, and moves
 * are tweens that rotate the holders. PlayCharacterSound picks an FMOD event from the current
 * zone.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Handles the overworld character sprites.
/// </summary>
public class OverworldCharactersManager : MonoBehaviour, IOWCharManagerFunctions
{
	[Header("References")]
	[SerializeField] private Transform _charactersMovableHolder;
	[SerializeField] private Transform _characterStationaryHolder;

	[Header("Data")]
	[SerializeField] private CharacterInOverworld[] _movableCharacters;
	[SerializeField] private CharacterInOverworld[] _staticCharacters;

	[Header("Move Data")]
	[SerializeField] private float _staticPositionSetPercTime = 0.2f;
	[SerializeField] private AnimationCurve _movePositionCurve;

	[Header("Move Sounds")]
	[FMODUnity.EventRef][SerializeField] private string _zone01Sound = "";
	[FMODUnity.EventRef][SerializeField] private string _zone02Sound = "";
	[FMODUnity.EventRef][SerializeField] private string _zone03Sound = "";

	public ZoneType CurrentZone { get; private set; }

	public void InitializeManager(ZoneType zone)
	{
		CurrentZone = zone;
		foreach(CharacterInOverworld movableChar in _movableCharacters)
		{
			movableChar.InitializeCharacter(this);
		}
		foreach(CharacterInOverworld staticChar in _staticCharacters)
		{
			staticChar.InitializeCharacter(this);
		}
	}

	public void SetPartyCharacters(IMinimalCharacterInfo[] characters)
	{
		// Hiding first means any slot the new party does not fill stays hidden, so a smaller party
		// clears old sprites.
		HideAllCharacters();

		if (characters != null)
		{
			foreach (IMinimalCharacterInfo characterInfo in characters)
			{
				if (characterInfo == null) { continue; }
				CharacterSO character = characterInfo.Character;
				int partySlot = characterInfo.PartySlot;

				if (partySlot < 0) { continue; }
				// movesOnOverworld picks the pool, and the party slot indexes into that pool, so a
				// static character in slot 1 uses _staticCharacters[1]. Slots past the pool's end
				// are skipped.
				CharacterInOverworld[] array = character.movesOnOverworld ? _movableCharacters : _staticCharacters;
				if (partySlot < array.Length)
				{
					array[partySlot].SetInformation(character.characterOWSprite);
				}
			}
		}
	}

	private void HideAllCharacters()
	{
		foreach(CharacterInOverworld movableChar in _movableCharacters)
		{
			movableChar.Hide();
		}
		foreach(CharacterInOverworld staticChar in _staticCharacters)
		{
			staticChar.Hide();
		}
	}

	public void AlignToWorldPosition(Transform world, float worldOffsetRotation, float height)
	{
		_charactersMovableHolder.SetParent(world);
		_charactersMovableHolder.localPosition = Vector3.zero;
		_charactersMovableHolder.localRotation = Quaternion.identity;
		// Both holders sit at the world's origin with the same tilt about world.right. The height
		// goes to each character instead.
		_charactersMovableHolder.Rotate(world.right, worldOffsetRotation, Space.World); //We offset the move holder instead.

		_characterStationaryHolder.SetParent(world);
		_characterStationaryHolder.localPosition = Vector3.zero;
		_characterStationaryHolder.localRotation = Quaternion.identity;
		_characterStationaryHolder.Rotate(world.right, worldOffsetRotation, Space.World);

		Vector3 largeHeight = Vector3.up * height; //We split the offset in two to rotate the objects
		foreach(CharacterInOverworld movableChar in _movableCharacters)
		{
			movableChar.SetWorldOffset(largeHeight);
		}
		foreach(CharacterInOverworld staticChar in _staticCharacters)
		{
			staticChar.SetWorldOffset(largeHeight);
		}
	}

	/// <summary>
	/// Only the movable pool gets the move animation flag.
	/// </summary>
	public void MoveCharacters(bool moving)
	{
		foreach(CharacterInOverworld movableChar in _movableCharacters)
		{
			movableChar.SetMoveAnimation(moving);
		}
	}

	public Tween GenerateMovingTween(Vector3 angle, float moveTime)
	{
		// LocalAxisAdd adds angle to the current local rotation, so each move starts where the
		// last one ended.
		return _charactersMovableHolder.DOLocalRotate(angle, moveTime, RotateMode.LocalAxisAdd).SetEase(_movePositionCurve);
	}

	public Tween GenerateStaticTween(Vector3 angle, float moveTime)
	{
		// With 0.2 and a 2 second move, the rotation happens after 0.4 seconds.
		return DOVirtual.DelayedCall(_staticPositionSetPercTime * moveTime, () =>
		{
			// The whole angle is applied in one step, so stationary characters jump rather than
			// glide.
			_characterStationaryHolder.Rotate(angle);
		});
	}

	public void PlayCharacterSound(Vector3 position)
	{
		// Zones without a case leave this empty, and the check below then plays nothing. An empty
		// inspector entry has the same effect.
		string sound = "";
		switch (CurrentZone)
		{
			case ZoneType.FarShore:
				sound = _zone01Sound;
				break;
			case ZoneType.Pit:
			case ZoneType.Orpheum:
				sound = _zone02Sound;
				break;
			case ZoneType.Garden:
				sound = _zone03Sound;
				break;
		}

		if(sound != "")
		{
			FMODUnity.RuntimeManager.PlayOneShot(sound, position);
		}
	}
}
