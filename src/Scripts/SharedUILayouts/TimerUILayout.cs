/*
 * Formats a time in seconds as minutes and zero-padded seconds, and can show or hide itself.
 */
using UnityEngine;
using TMPro;

public class TimerUILayout : MonoBehaviour
{
    [SerializeField] private TMP_Text _timer;

    public void SetInformation(float time)
    {
        // Example: 125.7 gives 2 minutes and 5 seconds, shown as "2:05"; minutes are not padded or
        // wrapped, so 3600 shows "60:00".
        int minutes = Mathf.FloorToInt(time / 60F);
        int seconds = Mathf.FloorToInt(time % 60F);

        _timer.text = minutes.ToString() + ":" + seconds.ToString("00");
    }

    public void SetActivation(bool enabled)
    {
        gameObject.SetActive(enabled);
    }
}
