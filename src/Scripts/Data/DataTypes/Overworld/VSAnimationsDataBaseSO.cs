/*
 * Looks up the animation clip for a boss type by scanning the inspector array in order. The first
 * entry with that type wins, and an unknown type returns null.
 */
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "new_VSAnimationsDB", menuName = "ScriptableObjects/OverworldBG/VS Animations DB", order = 1)]
public class VSAnimationsDataBaseSO : ScriptableObject
{
    [SerializeField]
    private VsAnimation[] _vsAnimations;

    [Serializable]
    public class VsAnimation
    {
        public BossType vsType;
        public AnimationClip animation;
    }

    public AnimationClip GetClip(BossType type)
    {
        foreach (VsAnimation animClip in _vsAnimations)
        {
            if (animClip.vsType == type)
            {
                return animClip.animation;
            }
        }
        return null;
    }
}
