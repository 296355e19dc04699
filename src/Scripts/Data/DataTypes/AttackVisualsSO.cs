/*
 * Asset holding an attack's animation clip, a full-screen flag and an FMOD event reference.
 */
using UnityEngine;
using FMODUnity;

[CreateAssetMenu(fileName = "new_A_Visuals", menuName = "ScriptableObjects/Data/AttackVisuals", order = 1)]
public class AttackVisualsSO : ScriptableObject
{
    public AnimationClip animation;
    public bool isAnimationFullScreen;
    [EventRef] public string audioReference = "";
}
