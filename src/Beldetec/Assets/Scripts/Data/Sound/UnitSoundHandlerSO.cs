/*
 * Maps damage, heal, swap, spawn, exit and gib kinds to FMOD event paths set in the inspector. The
 * Get and TryGet methods hand back a path for the caller to play, while the Play methods fire a
 * one-shot through RuntimeManager themselves. Every path field starts as an empty string. Each
 * switch also falls back to an empty string for an enum value it does not list, and the spawn and
 * exit players test for that before playing.
 */
using UnityEngine;
using FMODUnity;

[CreateAssetMenu(fileName = "new_SoundHandler", menuName = "ScriptableObjects/Sounds/UnitSoundHandler", order = 1)]
public class UnitSoundHandlerSO : ScriptableObject
{
    [Header("Damage Sounds Data")]
    [SerializeField, EventRef] private string _weakDmgEvent = "";
    [SerializeField, EventRef] private string _normalDmgEvent = "";
    [SerializeField, EventRef] private string _heavyDmgEvent = "";
    [SerializeField, EventRef] private string _deadlyDmgEvent = "";
    [SerializeField, EventRef] private string _manaDmgEvent = "";

    /// <summary>
    /// Fire, Ruptured, Linked and DivineProtection read the status effect fields declared further
    /// down, since field order in a class does not matter to C#. Linked returns the same path as
    /// the linked heal in TryGetHealEventName.
    /// </summary>
    public string TryGetDamageEventName(DamageType damageType)
    {
        switch (damageType)
        {
            case DamageType.Weak:
                return _weakDmgEvent;
            case DamageType.Normal:
                return _normalDmgEvent;
            case DamageType.Heavy:
                return _heavyDmgEvent;
            case DamageType.Deadly:
                return _deadlyDmgEvent;
            case DamageType.Mana:
                return _manaDmgEvent;
            case DamageType.Fire:
                return _fireDmgEvent;
            case DamageType.Ruptured:
                return _rupturedDmgEvent;
            case DamageType.Linked:
                return _linkedEvent;
            case DamageType.DivineProtection:
                return _divineProtectionEvent;
            default:
                return "";
        }
    }

    [Header("Swap Sounds Data")]
    [SerializeField, EventRef] private string _characterSwapEvent = "";
    [SerializeField, EventRef] private string _enemySwapEvent = "";
    [SerializeField, EventRef] private string _massSwapEvent = "";
    [SerializeField, EventRef] private string _oilSlickEvent = "";

    /// <summary>
    /// Returns the path rather than playing it, so the caller decides how and where to play it.
    /// </summary>
    public string GetSwapInstance(SwapType swapType)
    {
        switch(swapType)
        {
            case SwapType.CharacterSwap:
                return _characterSwapEvent;
            case SwapType.EnemySwap:
                return _enemySwapEvent;
            case SwapType.Mass:
                return _massSwapEvent;
            case SwapType.OilSlicked:
                return _oilSlickEvent;
            default:
                return "";
        }
    }

    [Header("Heal Sounds Data")]
    [SerializeField, EventRef] private string _healEvent = "";

    /// <summary>
    /// Heal and Linked are the only heal kinds with a sound; any other HealType yields an empty
    /// string.
    /// </summary>
    public string TryGetHealEventName(HealType healType)
    {
        switch (healType)
        {
            case HealType.Heal:
                return _healEvent;
            case HealType.Linked:
                return _linkedEvent;
            default:
                return "";
        }
    }

    [Header("Status Effect Sounds Data")]
    [SerializeField, EventRef] private string _fireDmgEvent = "";
    [SerializeField, EventRef] private string _rupturedDmgEvent = "";
    [SerializeField, EventRef] private string _linkedEvent = "";
    [SerializeField, EventRef] private string _divineProtectionEvent = "";

    [Header("Spawn Sounds Data")]
    [SerializeField, EventRef] private string _spawnEvent = "";
    [SerializeField, EventRef] private string _spawnWhooshEvent = "";

    /// <summary>
    /// Plays without a position. A SpawnType other than Basic or Whoosh, or an unset field, leaves
    /// sEvent empty and nothing is played.
    /// </summary>
    public void PlaySpawnEvent(SpawnType spawnType)
    {
        string sEvent = "";
        switch(spawnType)
        {
            case SpawnType.Basic:
                sEvent = _spawnEvent;
                break;
            case SpawnType.Whoosh:
                sEvent = _spawnWhooshEvent;
                break;
        }

        if(sEvent != "")
        {
            RuntimeManager.PlayOneShot(sEvent);
        }
    }

    [Header("Health Color Sounds Data")]
    [SerializeField, EventRef] private string _healthColorEvent = "";

    [Header("Misc")]
    [SerializeField, EventRef] private string _currencyShieldEvent = "";

    public void PlayCurrencyShieldEvent()
    {
        RuntimeManager.PlayOneShot(_currencyShieldEvent);
    }

    public void PlayHealthColorEvent()
    {
        RuntimeManager.PlayOneShot(_healthColorEvent);
    }

    [Header("Exit Sounds Data")]
    [SerializeField, EventRef] private string _fleetingEvent = "";
    [SerializeField, EventRef] private string _boxingEvent = "";

    /// <summary>
    /// Follows the same pattern as PlaySpawnEvent, but places the one-shot at the given world
    /// position.
    /// </summary>
    public void PlayExitEvent(Vector3 position, UnitExitType exitType)
    {
        string sEvent = "";
        switch(exitType)
        {
            case UnitExitType.Fleeting:
                sEvent = _fleetingEvent;
                break;
            case UnitExitType.Boxing:
                sEvent = _boxingEvent;
                break;
        }

        if(sEvent != "")
        {
            RuntimeManager.PlayOneShot(sEvent, position);
        }
    }

    [Header("Gibs Sounds Data")]
    [SerializeField, EventRef] private string _smallGibsEvent = "";
    [SerializeField, EventRef] private string _largeGibsEvent = "";

    /// <summary>
    /// isBig false picks the small gibs path, true the large one.
    /// </summary>
    public string GetGibsSound(bool isBig)
    {
        if(!isBig)
        {
            return _smallGibsEvent;
        }

        return _largeGibsEvent;
    }
}
