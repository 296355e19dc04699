/*
 * Per-run dialogue state: a record of visited node names, Yarn variables read and written as
 * Yarn.Value or as typed ints and bools, and a reset to defaults.
 */
using Yarn.Unity;

public interface IInGameRunData
{
    /// <summary>
    /// Unlike the IGameCheckData setup, this one also receives the run's IRunDialogueData.
    /// </summary>
    void InitializeDialogueFunctions(DialogueRunner dialogueRunner, IRunDialogueData runData);
    bool ContainsVisitedNode(string nodeName);
    void AddVisitedNode(string nodeName);
    void ResetVariablesToDefault();
    void SetDialogueVariable(string variableName, Yarn.Value value);
    Yarn.Value GetDialogueVariable(string variableName);
    int GetIntData(string variableName);
    bool GetBoolData(string variableName);
}
