// Listens to the combat music's FMOD timeline: each marker the music passes is kept as the last marker and posted
// as the musicEventNtf notification (interactive environments such as TriggerFingersIntEnvHandler react to it).
using System;
using System.Runtime.InteropServices;
using FMOD.Studio;
using Tools;

public class MusicTimelineEventHandler
{
    public class MusicTimelineInfo
    {
        // Copied out of the marker's properties, which only live during the callback.
        public string lastMarker = "";
    }

    private MusicTimelineInfo _timelineInfo;
    // Kept here so the delegate FMOD calls stays alive while the music plays.
    private EVENT_CALLBACK _musicCallback;

    public void SetUpCombatMusicCallbacks(EventInstance musicEvent)
    {
        _timelineInfo = new MusicTimelineInfo();
        _musicCallback = new EVENT_CALLBACK(OnMusicTimelineCallback);
        musicEvent.setCallback(_musicCallback, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
    }

    public void OnWillStopCombatMusic(EventInstance musicEvent)
    {
        musicEvent.setCallback(null, EVENT_CALLBACK_TYPE.TIMELINE_MARKER);
    }

    public void OnStopCombatMusic()
    {
        _musicCallback = null;
        _timelineInfo = null;
    }

    private FMOD.RESULT OnMusicTimelineCallback(EVENT_CALLBACK_TYPE type, IntPtr instancePtr, IntPtr parameterPtr)
    {
        if (type != EVENT_CALLBACK_TYPE.TIMELINE_MARKER || _timelineInfo == null) { return FMOD.RESULT.OK; }

        var parameter = (TIMELINE_MARKER_PROPERTIES)Marshal.PtrToStructure(parameterPtr, typeof(TIMELINE_MARKER_PROPERTIES));
        _timelineInfo.lastMarker = parameter.name;
        NtfUtils.notifications?.PostNotification(Utils.musicEventNtf, this, _timelineInfo);

        return FMOD.RESULT.OK;
    }
}
