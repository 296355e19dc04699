/*
 * Queued action that runs a Yarn dialogue from the given program and start node through the combat
 * dialogue handler, holding the action queue until the conversation coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Yarn.Unity;

//ACTIONS FOR COMBAT EFFECTS
public class PlayDialogueUIAction : CombatAction
{
    YarnProgram _script;
    string _startNode;

    public PlayDialogueUIAction(YarnProgram script, string startNode)
    {
        _script = script;
        _startNode = startNode;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        yield return stats.dialogue.StartUIActionConversation(_script, _startNode);
    }
}
