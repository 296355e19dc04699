/*
 * Holds a Yarn program and the node to start it at, either as a reusable asset or as a plain
 * object built in code.
 */
using UnityEngine;
using Yarn.Unity;

[CreateAssetMenu(fileName = "new_Dialogue", menuName = "ScriptableObjects/Data/Dialogue", order = 1)]
public class DialogueSO : ScriptableObject
{
    public YarnProgram dialog;
    public string startNode;
}

public class DialogueConversation
{
    public YarnProgram dialog;
    public string startNode;

    public DialogueConversation(YarnProgram dialog, string startNode)
    {
        this.dialog = dialog;
        this.startNode = startNode;
    }
}
