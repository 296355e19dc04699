/*
 * Builds a DOTween Sequence moving the mini character along an int path over totalTime, and snaps
 * the map to the character.
 */
using DG.Tweening;

public interface IMiniCharacterHandler
{
    Sequence GenerateMiniCharacterMoveSequence(int[] path, float totalTime);
    void TrySnapMapToCharacterWithSpeed();
}
