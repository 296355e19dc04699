/*
 * Drives stage animators and a dark overlay from music timeline markers. SetUpNotifications
 * subscribes MusicEventTriggered to the music event notification. Each marker is read as a name
 * and an integer separated by a space, and the name selects tempo, beat, beat-stop or an animator
 * trigger. The beat tween is kept in a field so a later stop marker can end it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Tools;

public class TriggerFingersIntEnvHandler : InteractiveEnvironmentHandler
{
    [SerializeField]
    private Color _beatColor = Color.black;

    [SerializeField]
    private string _fmodTempoMarker = "TEMPO";
    [SerializeField]
    private string _fmodBeatMarker = "BEAT";
    [SerializeField]
    private string _fmodBeatStopMarker = "BEATSTOP";

    [SerializeField]
    private string _animatorSpeedMultiplied = "SpeedMultiplier";

    [Header("Animators")]
    [SerializeField]
    private Animator[] _animators;

    [SerializeField]
    private SpriteRenderer _darkRenderer;

    private Tween _beatTween;

    public override void SetUpNotifications(Notifications notifications)
    {
        notifications.AddObserver(MusicEventTriggered, Utils.musicEventNtf);
    }
    public override void TriggerEnvironment(IExtraCombatAmbienceOptions audioOptions, int id)
    {
    }

    private void MusicEventTriggered(object sender, object args)
    {
        var marker = (args as MusicTimelineEventHandler.MusicTimelineInfo).lastMarker;
        var strings = marker.Split(' ');
        // A marker with no second part, such as "BEAT" alone, is ignored, as is one whose second
        // part is not an integer.
        if (strings.Length < 2)
        {
            return;
        }

        marker = strings[0];

        var count = 0;
        var result = int.TryParse(strings[1], out count);
        if (result == false)
            return;

        if (marker == _fmodTempoMarker)
        {
            // Tempo in beats per minute becomes an animator speed factor: 120 gives 2.0, and 60
            // gives normal speed.
            var multiplier = count / 60f;
            foreach (var animator in _animators)
            {
                animator.SetFloat(_animatorSpeedMultiplied, multiplier);
            }
        }
        else if(marker == _fmodBeatMarker)
        {
            // Seconds per beat: at 120 each fade from the beat color back to black takes 0.5
            // seconds, repeated without end by SetLoops(-1).
            var multiplier = (60f / count);
            _darkRenderer.color = _beatColor;
            _beatTween = _darkRenderer.DOColor(Color.black, multiplier).SetLoops(-1);
        }
        else if (marker == _fmodBeatStopMarker)
        {
            _beatTween.Kill();
            _darkRenderer.color = Color.black;
        }
        else
        {
            count--; // human to robot
            // The number is a 1-based animator index: "Jump 2" fires trigger "Jump" on the second
            // animator, and numbers past the array end are ignored.
            if (count >= _animators.Length)
                return;

            _animators[count].SetTrigger(marker);
        }
    }
}
