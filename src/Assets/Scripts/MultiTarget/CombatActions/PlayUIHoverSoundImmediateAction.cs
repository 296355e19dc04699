/*
 * Plays the UI hover sound once through the combat audio controller.
 */
using UnityEngine;

public class PlayUIHoverSoundImmediateAction : IImmediateAction
{
    public void Execute(CombatStats stats)
    {
        stats.audioController.PlayOneshotSound(stats.audioController.uiHover);
    }
}
