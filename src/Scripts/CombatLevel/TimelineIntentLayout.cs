/*
 * One intent icon in a timeline slot's intent list, whose sprite, tint and visibility are set from
 * outside.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimelineIntentLayout : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Image _intentIcon = null;

    public void SetInformation(Sprite icon, Color color)
    {
        _intentIcon.sprite = icon;
        _intentIcon.color = color;
    }

    public void SetActivation(bool enable)
    {
        gameObject.SetActive(enable);
    }
}
