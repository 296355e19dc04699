/*
 * Holds whether a jump animation begins on the UI, along with its start position.
 */
using UnityEngine;

public class JumpAnimationInformation
{
    public bool startsOnUI;

    public Vector3 startPosition;

    public JumpAnimationInformation(bool startsOnUI, Vector3 startPosition)
    {
        this.startsOnUI = startsOnUI;
        this.startPosition = startPosition;
    }
}
