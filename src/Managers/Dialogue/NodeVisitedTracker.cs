using System.Collections.Generic;
using UnityEngine;
using Yarn.Unity;

/// <summary>
/// Records completed node names for Yarn's "visited" function.
/// </summary>
public class NodeVisitedTracker : MonoBehaviour
{
    [SerializeField] private DialogueRunner dialogueRunner;

    private HashSet<string> _visitedNodes = new HashSet<string>();

    // Called when the game starts
    void Start()
    {
        // Register a function we can call from Yarn named "visited" that
        // accepts a single parameter (the name of the node) and returns
        // a bool (true or false - because a node is either visited or not)
        dialogueRunner.AddFunction("visited", 1, delegate (Yarn.Value[] parameters) {
            // We expect a single parameter, which is the name of the node
            // to check the visited state of.
            Yarn.Value name = parameters[0];

            // A node counts as visited only once it has completed, so a node still running reports
            // false.
            bool visited = _visitedNodes.Contains(name.AsString);

            return visited;
        });
    }

    // Called when the dialogue system has finished running a node.
    public void NodeComplete(string nodeName)
    {
        // The set is never cleared, so visits last for the life of this component.
        _visitedNodes.Add(nodeName);
    }


    // Called when the dialogue system starts running a node.
    public void NodeStart(string nodeName)
    {
        // Tags are copied only to count them for the log.
        List<string> tags = new List<string>(dialogueRunner.GetTagsForNode(nodeName));

        Debug.Log($"Starting the execution of node {nodeName} with {tags.Count} tags.");
    }
}
