/*
 * Stores per-run progress that dialogue reads and writes: visited dialogue nodes, saved Yarn
 * variables, and named int and bool counters. It is built empty or from RunInGameSaveData, whose
 * collections are copied into new ones. InitializeDialogueFunctions registers Yarn functions and
 * commands that route dialogue queries to these stores and to the run's player data. The counter
 * helpers read a value, which defaults to 0, and write the updated value back.
 */
using System.Collections.Generic;
using UnityEngine;
using Yarn;
using Yarn.Unity;

public class RunInGameData : IInGameRunData
{
    /// <summary>
    /// These properties return the live collections, so changes made through them alter this run
    /// data.
    /// </summary>
    public HashSet<string> VisitedNodes => _visitedNodes;
    public Dictionary<string, Yarn.Value> DialogueVariables => _dialogueVariables;
    public Dictionary<string, int> IntRunData => _intRunData;
    public Dictionary<string, bool> BoolRunData => _boolRunData;

    private HashSet<string> _visitedNodes = new HashSet<string>();
    private Dictionary<string, Yarn.Value> _dialogueVariables = new Dictionary<string, Yarn.Value>();
    private Dictionary<string, int> _intRunData = new Dictionary<string, int>();
    private Dictionary<string, bool> _boolRunData = new Dictionary<string, bool>();

    public RunInGameData()
    {
    }

    public RunInGameData(RunInGameSaveData data)
    {
        // Each collection is copied into a new one, so later changes here leave the save object's
        // collections untouched.
        _visitedNodes = new HashSet<string>(data.visitedNodes);
        _dialogueVariables = new Dictionary<string, Yarn.Value>(data.dialogueVariables);
        _intRunData = new Dictionary<string, int>(data.intRunData);
        _boolRunData = new Dictionary<string, bool>(data.boolRunData);
    }

    /// <summary>
    /// Must run on a DialogueRunner before any dialogue uses these names. Each function declares
    /// its argument count and reads its single argument from parameters[0] as a string.
    /// </summary>
    public void InitializeDialogueFunctions(DialogueRunner dialogueRunner, IRunDialogueData runData)
    {
        dialogueRunner.AddFunction(Tools.DataUtils.visitFunction, 1, delegate (Yarn.Value[] parameters)
        {
            Yarn.Value nodeName = parameters[0];
            return ContainsVisitedNode(nodeName.AsString);
        });

        dialogueRunner.AddFunction(Tools.DataUtils.runIntFunction, 1, delegate (Yarn.Value[] parameters)
        {
            Yarn.Value nodeName = parameters[0];
            return GetIntData(nodeName.AsString);
        });

        dialogueRunner.AddFunction(Tools.DataUtils.runBoolFunction, 1, delegate (Yarn.Value[] parameters)
        {
            Yarn.Value nodeName = parameters[0];
            return GetBoolData(nodeName.AsString);
        });

        // playerData is fetched once and captured by the lambdas below, so they keep using this
        // object even if runData later exposes a different one.
        IPlayerDialogueData playerData = runData.PlayerDialogueData;

        // Commands bind directly to methods on the player and run data; the currency command takes
        // the amount as its first argument.
        dialogueRunner.AddCommandHandler(Tools.DataUtils.removeCurrencyCommand, new DialogueRunner.CommandHandler(playerData.RemovePlayerCurrencyFromDialogue));
        dialogueRunner.AddCommandHandler(Tools.DataUtils.hireCharacterCommand, new DialogueRunner.CommandHandler(runData.TryHireCharacter));
        dialogueRunner.AddCommandHandler(Tools.DataUtils.hideRoomNPCsCommand, new DialogueRunner.CommandHandler(runData.HideCurrentRoomNPCs));

        dialogueRunner.AddFunction(Tools.DataUtils.charActPartyFunction, 1, delegate (Yarn.Value[] parameters)
        {
            Yarn.Value nodeName = parameters[0];
            return playerData.IsCharacterNameInActiveParty(nodeName.AsString);
        });

        dialogueRunner.AddFunction(Tools.DataUtils.charPartyFunction, 1, delegate (Yarn.Value[] parameters)
        {
            Yarn.Value nodeName = parameters[0];
            return playerData.IsCharacterNameInParty(nodeName.AsString);
        });

        dialogueRunner.AddFunction(Tools.DataUtils.hasPartySpaceFunction, 0, delegate (Yarn.Value[] parameters)
        {
            return playerData.HasCharacterSpace;
        });

        dialogueRunner.AddFunction(Tools.DataUtils.itemInvFunction, 1, delegate (Yarn.Value[] parameters)
        {
            Yarn.Value nodeName = parameters[0];
            return playerData.IsItemNameInInventory(nodeName.AsString);
        });

        dialogueRunner.AddFunction(Tools.DataUtils.countInvFunction, 0, delegate (Yarn.Value[] parameters)
        {
            return playerData.PlayerItemCount;
        });

        dialogueRunner.AddFunction(Tools.DataUtils.countCurrencyFunction, 0, delegate (Yarn.Value[] parameters)
        {
            return playerData.PlayerCurrency;
        });

        dialogueRunner.AddFunction(Tools.DataUtils.countPartyFunction, 0, delegate (Yarn.Value[] parameters)
        {
            return playerData.CharacterCount;
        });

        // These return fixed thresholds from DataUtils, not run state.
        dialogueRunner.AddFunction(Tools.DataUtils.amountToUnlockSpligFunction, 0, delegate (Yarn.Value[] parameters)
        {
            return Tools.DataUtils.amountMembersKilledForSplig;
        });

        dialogueRunner.AddFunction(Tools.DataUtils.amountToUnlockGriffinFunction, 0, delegate (Yarn.Value[] parameters)
        {
            return Tools.DataUtils.amountNoHitCombatForGriffin;
        });

        dialogueRunner.AddFunction(Tools.DataUtils.amountToUnlockAgonFunction, 0, delegate (Yarn.Value[] parameters)
        {
            return Tools.DataUtils.amountInRunCasualtiesForAgon;
        });
    }

    public bool ContainsVisitedNode(string nodeName)
    {
        return _visitedNodes.Contains(nodeName);
    }

    public void AddVisitedNode(string nodeName)
    {
        _visitedNodes.Add(nodeName);
    }

    public void ResetVariablesToDefault()
    {
    }

    public void SetDialogueVariable(string variableName, Yarn.Value value)
    {
        // Stores a new Yarn.Value built from value, overwriting any earlier entry with that name.
        _dialogueVariables[variableName] = new Yarn.Value(value);
    }

    public Yarn.Value GetDialogueVariable(string variableName)
    {
        // A missing name returns Yarn.Value.NULL rather than throwing.
        if (!_dialogueVariables.ContainsKey(variableName))
        { return Yarn.Value.NULL; }

        return _dialogueVariables[variableName];
    }

    public int GetIntData(string variableName)
    {
        // An unset counter reads as 0, so incrementing an absent counter starts it at 1.
        if (_intRunData.TryGetValue(variableName, out int output))
        { return output; }

        return 0;
    }

    public bool GetBoolData(string variableName)
    {
        if (_boolRunData.TryGetValue(variableName, out bool output))
        { return output; }

        return false;
    }

    public void SetIntData(string variableName, int variable)
    {
        // Adds the name on first use and overwrites the value afterwards.
        if (_intRunData.ContainsKey(variableName))
        { _intRunData[variableName] = variable; }
        else
        { _intRunData.Add(variableName, variable); }
    }

    public void SetBoolData(string variableName, bool variable)
    {
        if (_boolRunData.ContainsKey(variableName))
        { _boolRunData[variableName] = variable; }
        else
        { _boolRunData.Add(variableName, variable); }
    }

    public void UpdateFlawlessCombat()
    {
        // Reads, increments and writes back the flawless-combat counter; an unset counter becomes
        // 1.
        int counter = GetIntData(Tools.DataUtils.combatsWonNoHitVar);
        counter++;
        SetIntData(Tools.DataUtils.combatsWonNoHitVar, counter);
    }

    public void IncreaseCharacterKillCount(int amount)
    {
        // Adds amount to the run's kill counter; a negative amount lowers it.
        int counter = GetIntData(Tools.DataUtils.charactersKilledInRunVar);
        counter += amount;
        SetIntData(Tools.DataUtils.charactersKilledInRunVar, counter);
    }

    public void DiscardItems(int amount)
    {
        int counter = GetIntData(Tools.DataUtils.discardedItemsInRunVar);
        counter += amount;
        SetIntData(Tools.DataUtils.discardedItemsInRunVar, counter);
    }

    public bool CheckIfCorrupted()
    {
        return false;
    }
}
