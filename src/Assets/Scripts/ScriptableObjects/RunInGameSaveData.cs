/*
 * Serializable copy of a run's dialogue state: visited dialogue nodes, dialogue variables, and
 * named int and bool run data. The constructor copies each collection, so later edits to the live
 * RunInGameData leave the save unchanged.
 */
using System.Collections.Generic;
using UnityEngine;
using Yarn;

[System.Serializable]
public class RunInGameSaveData
{
    public HashSet<string> visitedNodes = new HashSet<string>();
    public Dictionary<string, Value> dialogueVariables = new Dictionary<string, Value>();
    public Dictionary<string, int> intRunData = new Dictionary<string, int>();
    public Dictionary<string, bool> boolRunData = new Dictionary<string, bool>();

    public RunInGameSaveData() { }

    public RunInGameSaveData(RunInGameData data)
    {
        visitedNodes = new HashSet<string>(data.VisitedNodes);
        dialogueVariables = new Dictionary<string, Value>(data.DialogueVariables);
        intRunData = new Dictionary<string, int>(data.IntRunData);
        boolRunData = new Dictionary<string, bool>(data.BoolRunData);
    }
}
