/// <summary>
/// Dialogue identifiers; TestDialogue is the only member and the zero default.
/// </summary>
public enum DialogueIDs { TestDialogue, }
