/*
 * Run services for dialogue: the player's data, plus hiring characters and hiding NPCs from string
 * arguments.
 */
using Yarn.Unity;
using UnityEngine;

public interface IRunDialogueData
{
    IPlayerDialogueData PlayerDialogueData { get; }

    void TryHireCharacter(string[] info);
    void HideCurrentRoomNPCs(string[] info);
}
