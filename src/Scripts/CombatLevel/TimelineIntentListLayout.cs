/*
 * Shows the intent icons under one timeline slot. Icon objects are kept in a list and never
 * destroyed. SetInformation reuses existing icons, hides extras and instantiates more only when
 * the list is too short. The scale methods snap or tween the whole group between full and zero
 * size.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class TimelineIntentListLayout : MonoBehaviour
{
    [Header("Template")]
    [SerializeField] private TimelineIntentLayout _layoutTemplate;

    [Header("References")]
    [SerializeField] private RectTransform _rect = null;
    [SerializeField] private RectTransform _listRect = null;

    private List<TimelineIntentLayout> _intents = new List<TimelineIntentLayout>();

    public void SetInformation(Sprite[] icons, Color[] colors)
    {
        // For example, with three existing icons and five sprites, this loop fills three and the
        // next loop creates two more. With one sprite, one icon is filled and two are hidden.
        for (int i = 0; i < _intents.Count; i++)
        {
            if (i < icons.Length)
            {
                _intents[i].SetInformation(icons[i], colors[i]);
                _intents[i].SetActivation(true);
            }
            else { _intents[i].SetActivation(false); }
        }
        for (int i = _intents.Count; i < icons.Length; i++)
        {
            GenerateNewIntent();
            _intents[i].SetInformation(icons[i], colors[i]);
            _intents[i].SetActivation(true);
        }
    }

    public void SetActivation(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void MoveToLast()
    {
        transform.SetAsLastSibling();
    }

    public void SetSlotScale(bool grown)
    {
        // Scale is set instantly to full or zero, while GenerateTweenScale animates to the same
        // values over the given time with DOTween.
        Vector3 transformSize = grown ? Vector3.one : Vector3.zero;
        _rect.localScale = transformSize;
    }

    public void GenerateTweenScale(bool grow, float tweenTime)
    {
        var endSize = grow ? Vector3.one : Vector3.zero;
        _rect.DOScale(endSize, tweenTime);
    }

    private void GenerateNewIntent()
    {
        TimelineIntentLayout intent = Instantiate(_layoutTemplate, _listRect);
        _intents.Add(intent);
    }
}
