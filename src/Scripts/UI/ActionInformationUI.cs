/*
 * Shows a timed pop-up panel as a coroutine. It plays an optional sound, fills the header and body
 * text, and holds the animator's IsShowing flag on for the wait time. It then clears the flag and
 * yields until the base layer reaches the hidden state, so callers that wait on it resume only
 * once the panel has closed.
 */
using System.Collections;
using FMODUnity;
using TMPro;
using UnityEngine;

public class ActionInformationUI : MonoBehaviour
{
    [Header("Action Information References")]
    [SerializeField] private float _waitTime = 1.5f;

    [Header("Action Information References")]
    [SerializeField] Animator _anim;
    [Header("Animator References")]
    [SerializeField] string _hiddenStateName = "ActionInformation_Hidden";
    
    [SerializeField] TextMeshProUGUI _headerField;
    [SerializeField] TextMeshProUGUI _contentField;

    [Header("Placeholde Timings Data")]
    [EventRef]
    [SerializeField] private string _panelPopUpEvent = "";


    /// <summary>
    /// Hashed once in Awake so the per-frame state check compares integers.
    /// </summary>
    int hiddenStateHash;

    void Awake()
    {
        hiddenStateHash = Animator.StringToHash(_hiddenStateName);
    }

    public IEnumerator ShowcaseInformation(string title, string description)
    {
        PlayPopUpSound();

        _headerField.text = title;
        _contentField.text = description;
        _anim.SetBool("IsShowing", true);
        
        yield return new WaitForSeconds(_waitTime);

        _anim.SetBool("IsShowing", false);

        while (_anim.GetCurrentAnimatorStateInfo(0).shortNameHash != hiddenStateHash)
        {
            yield return null;
        }
    }

    void PlayPopUpSound()
    {
        // An empty event path means no sound is configured, and the sound is skipped.
        if (_panelPopUpEvent != "")
        {
            RuntimeManager.PlayOneShot(_panelPopUpEvent);
        }
    }
}
