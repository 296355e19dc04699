/*
 * Implementers set up their dialogue functions on the Yarn DialogueRunner they are given.
 */
using UnityEngine;
using Yarn.Unity;

public interface IDialogueManagerData
{
    void InitializeDialogueFunctions(DialogueRunner dialogueRunner);
}
