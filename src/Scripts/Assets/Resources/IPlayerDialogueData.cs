/*
 * Player facts that dialogue can query: currency, item and character counts, free space, party and
 * inventory name checks, plus a call to spend currency.
 */
using Yarn.Unity;
using UnityEngine;
using static IRunDialogueData;

public interface IPlayerDialogueData
{
    int PlayerCurrency { get; }
    int PlayerItemCount { get; }

    int CharacterCount { get; }
    bool HasCharacterSpace { get; }

    bool IsCharacterNameInActiveParty(string characterName);
    bool IsCharacterNameInParty(string characterName);
    bool IsItemNameInInventory(string itemName);

    /// <summary>
    /// Takes a string[] argument, the same shape as the IRunDialogueData commands, rather than a
    /// typed amount.
    /// </summary>
    void RemovePlayerCurrencyFromDialogue(string[] info);    
}
