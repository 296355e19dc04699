/*
 * A ScriptableObject asset that owns the game's FMOD Studio event instances for the main menu,
 * overworld music, combat music, combat-end themes, ambience, pause snapshots and one-shot sounds.
 * Each long-running sound is held in an EventInstance property, and starting a new sound replaces
 * the instance in that property. String and bool state records which track, snapshot or ambience
 * is current, so the Try methods can skip a restart or a stop. Combat music layers are driven by
 * per-unit ID collections: units report joining or leaving through TrySetCombatParameterID, and
 * changes in those collections are turned into FMOD parameter values on the combat instance.
 * MainMenuReset stops every long-running sound.
 */
using FMOD.Studio;
using FMODUnity;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Event paths are picked in the inspector through EventRef fields. Several methods treat an empty
/// string as "no event" and skip creating an instance for it.
/// </summary>
[CreateAssetMenu(fileName = "AudioController", menuName = "ScriptableObjects/Sounds/AudioController", order = 1)]
public class AudioControllerSO : ScriptableObject, IExtraCombatAmbienceOptions
{
    [Header("Ambience Snapshots")]
    [EventRef][SerializeField] private string _zone01Snapshot = "";
    [EventRef][SerializeField] private string _zone02Snapshot = "";
    [EventRef][SerializeField] private string _zone03Snapshot = "";
    [EventRef][SerializeField] private string _secretSnapshot = "";
    [EventRef][SerializeField] private string _voidSnapshot = "";
    [Header("Ambience Event")]
    [EventRef] public string ambienceEvent;

    [Header("Pause Snapshots")]
    [EventRef][SerializeField] private string _pauseSnapshot = "";
    [EventRef][SerializeField] private string _unpauseSnapshot = "";

    [Header("MainMenu Themes")]
    [EventRef][SerializeField] private string _mainMenuTheme = "";

    [Header("Combat End Themes")]
    [EventRef][SerializeField] private string _victoryTheme = "";
    [EventRef][SerializeField] private string _gameOverTheme = "";

    [Header("Misc Events")]
    [EventRef] public string itemGet;
    [EventRef] public string uiSelect;
    [EventRef] public string unequipAllItems;
    [EventRef] public string uiFail;
    [EventRef] public string uiHover;

    [Header("DragDrop Events")]
    [EventRef] public string charToParty;
    [EventRef] public string removeCharFromParty;
    [EventRef] public string itemToChar;
    [EventRef] public string removeItemFromChar;
    [EventRef] public string swapCharacters;
    [EventRef] public string swapItems;

    [Header("Ditch Events")]
    [EventRef] public string ditchItem;
    [EventRef] public string ditchCharacter;

    [Header("Money Events")]
    [EventRef] public string moneySpend;

    [Header("Rank Events")]
    [EventRef] public string rankUp;

    [Header("Fools Events")]
    [EventRef] public string foolsBought;

    [Header("OW Events")]
    [EventRef] public string movingWhoosh;
    [EventRef] public string changeZone;

    [Header("Combat Events")]
    [EventRef] public string slotSelectCombat;
    [EventRef] public string panelPopUpSound;
    [EventRef] public string itemUsed;
    [EventRef] public string itemConsumed;
    [EventRef] public string manaPickUp;
    [EventRef] public string manaDropSound;
    [EventRef] public string manafilledConsumedSound;
    [EventRef] public string manaConsumedSound;

    [Header("Music Parameter names")]
    public string mainMenuParameter = "SkipIntro";
    public string revolaStandParameter = "RevolaStand";
    public string ungodWrigglingParameter = "UngodWriggling";
    public string musicManPianoMelody = "MelPiano";
    public string musicManGuitarMelody = "MelGuitar";
    public string musicManSaxMelody = "MelSax";
    public string musicManSolo = "Solo";
    public string musicManSoloInstrument = "Solo_Instrument";
    public string musicManPianoComp = "CompPiano";
    public string musicManGuitarComp = "CompGuitar";
    public string charcarrionDeadParameter = "CharcarrionDead";
    public string osmanSilenceParameter = "SilenceTransition";
    public string zanguangoParameter = "Proximity";
    
    private EventInstance MainMenuEvent { get; set; }
    /// <summary>
    /// Other code can read this to query the running combat track, but only PlayCombatMusicTrack
    /// replaces it.
    /// </summary>
    public EventInstance MusicCombatEvent { get; private set; }
    private EventInstance MusicCombatEndEvent { get; set; }
    private EventInstance MusicOverworldEvent { get; set; }

    private EventInstance AmbienceEvent { get; set; }
    private EventInstance AmbienceSnapshotEvent { get; set; }
    private EventInstance ExtraCombatAmbienceEvent { get; set; }
    private EventInstance PauseSnapshotEvent { get; set; }

    /// <summary>
    /// Remembered event paths, where empty means none. They let the combat stop and the overworld
    /// and ambience setters skip work when nothing changes.
    /// </summary>
    private string CurrentCombatMusic { get; set; } = "";
    private string CurrentOverworldMusic { get; set; } = "";
    private string CurrentAmbienceSnapshot { get; set; } = "";
    private bool HasExtraAmbiencePlaying { get; set; } = false;
    private bool IsAmbienceSet { get; set; } = false;
    /// <summary>
    /// Saved by PauseOverworldMusic(true) from the FMOD timeline position (milliseconds) and
    /// restored when it resumes.
    /// </summary>
    private int OverWorldTimePosition { get; set; }
    /// <summary>
    /// The last pause state applied, so a snapshot starts only on a change.
    /// </summary>
    private bool IsPauseOn { get; set; }

    #region Audio control methods
    /* === Audio control methods ===
     * Methods that control the main
     * Audio triggers. */

    public void MainMenuReset()
    {
        // All three flags are false, so this starts the unpause snapshot only if a pause was
        // active. Every other sound source is then stopped.
        SetPauseData(false, false, false);
        ReleaseOverworldMusic();
        StopCombatMusicTrack();
        EndCombatEndTrack();
        TryStopAmbience();
        TryStopExtraCombatAmbienceEvent();
    }

    public void StartMainMenuTrack(bool skipIntro)
    {
        // Each call creates a new instance. EndMainMenuTrack stops and releases whichever one this
        // property currently holds.
        MainMenuEvent = RuntimeManager.CreateInstance(_mainMenuTheme);

        // The parameter is set before start, so the value is already in place when playback
        // begins.
        if(skipIntro)
        {
            SkipMainMenuIntro();
        }

        MainMenuEvent.start();
    }

    public void SkipMainMenuIntro()
    {
        MainMenuEvent.setParameterByName(mainMenuParameter, 1);
    }

    public void EndMainMenuTrack()
    {
        MainMenuEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        MainMenuEvent.release();
    }

    public void MuteOverworld()
    {
        // This toggles rather than sets. Each call flips the current paused flag, so two calls
        // return to the original state.
        MusicOverworldEvent.getPaused(out bool pauseState);
        MusicOverworldEvent.setPaused(!pauseState);
    }

    public void ForceSetOverworldMusicTrack(string musicEventReference)
    {
        // Any victory or game-over track is stopped first. Unlike TrySetOverworldMusicTrack, this
        // always creates a new instance, even when the same track is already current.
        EndCombatEndTrack();
        
        CurrentOverworldMusic = musicEventReference;

        MusicOverworldEvent = RuntimeManager.CreateInstance(musicEventReference);
        MusicOverworldEvent.start();
    }
    
    public void TrySetOverworldMusicTrack(string musicEventReference)
    {
        EndCombatEndTrack();

        // When the same track is requested, it resumes from the saved timeline position instead of
        // restarting.
        if (CurrentOverworldMusic == musicEventReference)
        {
            PauseOverworldMusic(false);
            return;
        }

        // When a different track is requested, the old instance is cut immediately, with no fade,
        // and released before the handle is replaced.
        MusicOverworldEvent.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        MusicOverworldEvent.release();

        CurrentOverworldMusic = musicEventReference;

        MusicOverworldEvent = RuntimeManager.CreateInstance(musicEventReference);
        MusicOverworldEvent.start();
    }

    public void PauseOverworldMusic(bool pause)
    {
        if(pause)
        {
            // Pausing is done by stopping with a fade-out after saving the position. Resuming
            // restarts the same instance and seeks back, so a track stopped at 42000 ms resumes
            // from 42000 ms.
            MusicOverworldEvent.getTimelinePosition(out int timePosition);
            OverWorldTimePosition = timePosition;
            MusicOverworldEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        }
        else
        {
            MusicOverworldEvent.start();
            MusicOverworldEvent.setTimelinePosition(OverWorldTimePosition);
        }
    }

    public void ReleaseOverworldMusic()
    {
        MusicOverworldEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        MusicOverworldEvent.release();
    }

    public void SetOverworldMapState(OverworldRoomState state)
    {
        // The enum value is sent as an integer, so the order of OverworldRoomState must line up
        // with the Encounter parameter's values in FMOD.
        int sIndex = (int)state;
        MusicOverworldEvent.setParameterByName("Encounter", sIndex);
    }

    public void TreatZanguangoParameter(float value)
    {
        MusicOverworldEvent.setParameterByName(zanguangoParameter, value);
    }

    public float GetZanguangoParameter()
    {
        // Returns the value FMOD reports for the overworld instance's proximity parameter, the
        // same one TreatZanguangoParameter writes.
        MusicOverworldEvent.getParameterByName(zanguangoParameter, out float zanguangoValue);
        return zanguangoValue;
    }

    public void MuteCombat()
    {
        // This has the same toggle behaviour as MuteOverworld, applied to the combat track.
        MusicCombatEvent.getPaused(out bool pauseState);
        MusicCombatEvent.setPaused(!pauseState);
    }

    public void ResetMusicParameters()
    {
        // Empties the Revola, Ungod and music-man tracking so a new combat starts with no units
        // registered. _deadCharcarrionIDs is left as it is.
        _revolaStandingIDs.Clear();
        _ungodIDs.Clear();
        _musicManIDs.Clear();
        _musicManParams.Clear();
    }

    public void PlayCombatMusicTrack(string musicEventReference)
    {
        // The path is stored before the empty check. Passing "" therefore marks no combat music as
        // current, and a later StopCombatMusicTrack then does nothing.
        CurrentCombatMusic = musicEventReference;

        if (CurrentCombatMusic == "") return;

        // Tracking is reset before the new instance exists, so IDs from an earlier combat don't
        // affect this one's layers.
        ResetMusicParameters();

        MusicCombatEvent = RuntimeManager.CreateInstance(musicEventReference);
        MusicCombatEvent.start();
    }

    public void StopCombatMusicTrack()
    {
        if (CurrentCombatMusic == "") return;

        MusicCombatEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        MusicCombatEvent.release();
    }

    public void StartCombatEndTrack(bool didPlayerWin)
    {
        // A win plays the victory theme, and anything else plays the game-over theme.
        string combatEndMusic = didPlayerWin ?
            _victoryTheme : _gameOverTheme;

        MusicCombatEndEvent = RuntimeManager.CreateInstance(combatEndMusic);
        MusicCombatEndEvent.start();
    }

    public void EndCombatEndTrack()
    {
        // The overworld track setters and MainMenuReset call this whether or not a combat-end
        // track was started.
        MusicCombatEndEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        MusicCombatEndEvent.release();
    }

    #region Music parameter methods
    /* === Music parameter methods ===
    * Methods that trigger when a unit
    * is added/removed to combat who has
    * music parameters. */

    private HashSet<int> _revolaStandingIDs = new HashSet<int>();
    /// <summary>
    /// Each set holds the IDs of units currently contributing a layer, and the layer is on while
    /// the set is non-empty. A duplicate add or the removal of an absent ID leaves the set
    /// unchanged.
    /// </summary>
    private HashSet<int> _deadCharcarrionIDs = new HashSet<int>();
    private HashSet<int> _ungodIDs = new HashSet<int>();

    /// <summary>
    /// These are parallel lists: _musicManParams[i] is the instrument of unit _musicManIDs[i], kept
    /// in order of first registration. That order decides which instrument plays the solo.
    /// </summary>
    private List<int> _musicManIDs = new List<int>();
    private List<MusicParameter> _musicManParams = new List<MusicParameter>();

    /// <summary>
    /// Called when a unit with a music parameter is added (addition true) or removed.
    /// MusicParameter values without a case do nothing.
    /// </summary>
    public void TrySetCombatParameterID(MusicParameter parameter, int ID, bool addition)
    {
        switch(parameter)
        {
            case MusicParameter.RevolaStand:
                TreatRevolaParameter(ID, addition);
                break;
            case MusicParameter.Ungod:
                TreatUngodParameter(ID, addition);
                break;
            case MusicParameter.Sax:
            case MusicParameter.Guitar:
            case MusicParameter.Piano:
                TreatMusicManParameter(parameter, ID, addition);
                break;
            case MusicParameter.CharcarrionDead:
                TreatCharcarrionParameter(ID, addition);
                break;
            case MusicParameter.OsmanSplit:
                TreatOsmanParameter(addition);
                break;
        }
    }

    private void TreatRevolaParameter(int id, bool addition)
    {
        // FMOD is only told about the switch between empty and non-empty. For example, adding two
        // units sends 1 once, removing one sends nothing, and removing the second sends 0.
        bool prevEnabled = _revolaStandingIDs.Count > 0;

        if (addition)
        {
            _revolaStandingIDs.Add(id);
        }
        else
        {
            _revolaStandingIDs.Remove(id);
        }

        bool isEnabled = _revolaStandingIDs.Count > 0;

        if(prevEnabled != isEnabled)
        {
            MusicCombatEvent.setParameterByName(revolaStandParameter, isEnabled ? 1 : 0);
        }
    }

    private void TreatUngodParameter(int id, bool addition)
    {
        bool prevEnabled = _ungodIDs.Count > 0;

        if (addition)
        {
            _ungodIDs.Add(id);
        }
        else
        {
            _ungodIDs.Remove(id);
        }

        bool isEnabled = _ungodIDs.Count > 0;

        if (prevEnabled != isEnabled)
        {
            // This is inverted compared with the other layers: registered units set the parameter
            // to 0, and the set becoming empty sets it to 1.
            MusicCombatEvent.setParameterByName(ungodWrigglingParameter, isEnabled ? 0 : 1);
        }
    }

    private void TreatMusicManParameter(MusicParameter instrument, int id, bool addition)
    {
        if (addition)
        {
            // A unit that is already registered keeps its list position but switches instrument.
            if (_musicManIDs.Contains(id))
            {
                int idIx = _musicManIDs.IndexOf(id);
                _musicManParams[idIx] = instrument;
            }
            else
            {
                _musicManIDs.Add(id);
                _musicManParams.Add(instrument);
            }
        }
        else if (_musicManIDs.Contains(id))
        {
            int idIx = _musicManIDs.IndexOf(id);

            // A removal only takes effect if the instrument passed matches the one stored for that
            // unit. Otherwise both lists stay unchanged.
            if (instrument == _musicManParams[idIx])
            {
                _musicManIDs.RemoveAt(idIx);
                _musicManParams.RemoveAt(idIx);
            }
        }

        // All values are rebuilt from the full list on every call, and all seven parameters are
        // sent each time.
        float hasPiano = 0;
        float hasGuitar = 0;
        float hasSax = 0;

        float hasSolo = 0;

        float pianoComp = 0;
        float guitarComp = 0;

        float logSolo = 0;
        bool notFirstSolo = false;

        // The current solo instrument is read first. With an empty list it is sent back unchanged,
        // while every other parameter goes to 0.
        MusicCombatEvent.getParameterByName(musicManSoloInstrument, out logSolo);

        // The first entry in the list becomes the solo instrument: Piano 0, Guitar 1, Sax 2.
        foreach (MusicParameter par in _musicManParams)
        {
            switch(par)
            {
                case MusicParameter.Piano:
                    hasSolo = 1;

                    if (hasPiano == 0)
                    {
                        hasPiano = 1;
                    }

                    if(!notFirstSolo)
                    {
                        logSolo = 0;
                        notFirstSolo = true;
                    }
                    break;
                case MusicParameter.Guitar:
                    hasSolo = 1;

                    if (hasGuitar == 0)
                    {
                        /* Need to check whether 
                         * this is the second Mel,
                         * and therefore which mel 
                         * ready number to set */
                        hasGuitar = hasSax == 1 ? 2 : 1;
                    }

                    if (!notFirstSolo)
                    {
                        logSolo = 1;
                        notFirstSolo = true;
                    }
                    break;
                case MusicParameter.Sax:
                    hasSolo = 1;

                    // Guitar and Sax take melody value 1 or 2 in arrival order. For example, [Sax,
                    // Guitar] gives Sax 1 and Guitar 2, and [Guitar, Sax] gives the reverse.
                    // Piano's melody value is always 1.
                    if (hasSax == 0)
                    {
                        hasSax = hasGuitar == 1 ? 2 : 1;
                    }

                    if (!notFirstSolo)
                    {
                        logSolo = 2;
                        notFirstSolo = true;
                    }
                    break;
            }
        }

        // Accompaniment depends on the solo. With a Guitar solo, a present piano comps as 1. With
        // a Sax solo, piano comps as 2 and a present guitar as 1. For example, [Sax, Piano,
        // Guitar] sends solo 2, piano comp 2 and guitar comp 1. A Piano solo leaves both comps at
        // 0.
        if(logSolo == 1)
        {
            pianoComp = hasPiano == 0 ? 0 : 1;
        }

        if (logSolo == 2)
        {
            pianoComp = hasPiano == 0 ? 0 : 2;
            guitarComp = hasGuitar == 0 ? 0 : 1;
        }

        MusicCombatEvent.setParameterByName(
                musicManPianoMelody, hasPiano);

        MusicCombatEvent.setParameterByName(
            musicManGuitarMelody, hasGuitar);

        MusicCombatEvent.setParameterByName(
            musicManSaxMelody, hasSax);

        MusicCombatEvent.setParameterByName(
            musicManSolo, hasSolo);

        MusicCombatEvent.setParameterByName(
            musicManSoloInstrument, logSolo);
        
        MusicCombatEvent.setParameterByName(
            musicManPianoComp, pianoComp);

        MusicCombatEvent.setParameterByName(
            musicManGuitarComp, guitarComp);
    }

    private void TreatCharcarrionParameter(int id, bool addition)
    {
        bool prevEnabled = _deadCharcarrionIDs.Count > 0;

        if (addition)
        {
            _deadCharcarrionIDs.Add(id);
        }
        else
        {
            _deadCharcarrionIDs.Remove(id);
        }

        bool isEnabled = _deadCharcarrionIDs.Count > 0;

        if (prevEnabled != isEnabled)
        {
            // Sends 1 while any ID is registered and 0 once the set empties.
            MusicCombatEvent.setParameterByName(charcarrionDeadParameter, isEnabled ? 1 : 0);
        }
    }

    private void TreatOsmanParameter(bool toSilence)
    {
        // This is not tracked per unit, so the last call decides: 1 for an addition and 0 for a
        // removal.
        MusicCombatEvent.setParameterByName(osmanSilenceParameter, toSilence ? 1 : 0);
    }
    #endregion

    public void ForceSetAmbience(AmbienceType amb)
    {
        SetAmbienceSnapshot(amb);
        // Unlike TrySetAmbienceState, this creates and starts a new ambience instance even when
        // one is already flagged as running.
        StartAmbienceEvent();

        // The cast enum value is the Zone parameter, so Z1R and Z1T share a snapshot but still
        // send different zone values.
        int pIndex = (int)amb;
        AmbienceEvent.setParameterByName("Zone", pIndex);
    }

    public void TrySetAmbienceState(AmbienceType amb)
    {
        SetAmbienceSnapshot(amb);

        // A new instance is only started when none is flagged. Otherwise the running instance just
        // receives the new Zone value.
        if (!IsAmbienceSet)
            StartAmbienceEvent();

        int pIndex = (int)amb;
        AmbienceEvent.setParameterByName("Zone", pIndex);
    }

    public void TryStopAmbience()
    {
        StopAmbienceSnapshot();
        AmbienceEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        // Clearing the flag makes the next TrySetAmbienceState create a fresh instance.
        IsAmbienceSet = false;
    }

    private void StartAmbienceEvent()
    {
        AmbienceEvent = RuntimeManager.CreateInstance(ambienceEvent);
        AmbienceEvent.start();
        IsAmbienceSet = true;
    }

    private void StopAmbienceSnapshot()
    {
        AmbienceSnapshotEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
    }

    private void SetAmbienceSnapshot(AmbienceType amb)
    {
        // Any type without a case keeps "". That stops the current snapshot and starts no other.
        string snapshotEvent = "";

        switch (amb)
        {
            case AmbienceType.Z1R:
            case AmbienceType.Z1T:
                snapshotEvent = _zone01Snapshot;
                break;
            case AmbienceType.Z2R:
            case AmbienceType.Z2T:
                snapshotEvent = _zone02Snapshot;
                break;
            case AmbienceType.Z3R:
            case AmbienceType.Z3T:
                snapshotEvent = _zone03Snapshot;
                break;
            case AmbienceType.Secret:
                snapshotEvent = _secretSnapshot;
                break;
            case AmbienceType.Void:
                snapshotEvent = _voidSnapshot;
                break;
            default:
                break;
        }

        // When the snapshot matches the current one, nothing restarts. Moving between Z1R and Z1T,
        // for example, keeps the zone-1 snapshot playing.
        if (CurrentAmbienceSnapshot == snapshotEvent) return;

        CurrentAmbienceSnapshot = snapshotEvent;

        AmbienceSnapshotEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

        if (CurrentAmbienceSnapshot != "")
        {
            AmbienceSnapshotEvent = RuntimeManager.CreateInstance(CurrentAmbienceSnapshot);
            AmbienceSnapshotEvent.start();
        }
            
    }

    public void StartExtraCombatAmbienceEvent(string extraCombatName)
    {
        // With an empty name nothing starts, and the playing flag keeps its previous value.
        if (extraCombatName == "") return;

        HasExtraAmbiencePlaying = true;
        ExtraCombatAmbienceEvent = RuntimeManager.CreateInstance(extraCombatName);
        ExtraCombatAmbienceEvent.start();
    }

    public void TryStopExtraCombatAmbienceEvent()
    {
        if (!HasExtraAmbiencePlaying) return;

        HasExtraAmbiencePlaying = false;
        ExtraCombatAmbienceEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

    }

    public void TrySwapExtraCombatAmbienceEvent(string extraCombatName)
    {
        // The swap happens only while an extra ambience is marked as playing. Otherwise the call
        // is ignored.
        if (!HasExtraAmbiencePlaying) return;

        ExtraCombatAmbienceEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);

        ExtraCombatAmbienceEvent = RuntimeManager.CreateInstance(extraCombatName);
        ExtraCombatAmbienceEvent.start();
    }

    public void PlayOneshotSound(string soundEvent)
    {
        // FMOD creates, starts and releases the one-shot itself, so no handle is kept.
        RuntimeManager.PlayOneShot(soundEvent);
    }

    public void ProcessRoar(RoarData roarData)
    {
        if (roarData == null) return;
        if (roarData.roarEvent == "") return;

        EventInstance roarEvent = RuntimeManager.CreateInstance(roarData.roarEvent);
        // Plays at a fixed position. The handle is local, so this class cannot stop the roar
        // later.
        roarEvent.set3DAttributes(RuntimeUtils.To3DAttributes(new Vector3(0, 2, -5)));

        roarEvent.start();
    }

    public void SetPauseData(bool pauseOpen, bool dialogueOpen, bool settingsOpen)
    {
        // An open settings screen overrides the others. For example, (true, false, false) pauses,
        // but (true, false, true) unpauses.
        bool toPause = !settingsOpen && (pauseOpen || dialogueOpen);

        if (IsPauseOn == toPause) return;

        if (toPause)
        {
            StartPauseSnapshot();
        }
        else
        {
            StartUnpauseSnapshot();
        }

        IsPauseOn = toPause;
    }

    private void StartPauseSnapshot()
    {
        // The previous pause or unpause snapshot fades out before the new one starts, so the two
        // don't stack.
        PauseSnapshotEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        PauseSnapshotEvent = RuntimeManager.CreateInstance(_pauseSnapshot);
        PauseSnapshotEvent.start();
    }

    private void StartUnpauseSnapshot()
    {
        PauseSnapshotEvent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        PauseSnapshotEvent = RuntimeManager.CreateInstance(_unpauseSnapshot);
        PauseSnapshotEvent.start();
    }
    #endregion
}
