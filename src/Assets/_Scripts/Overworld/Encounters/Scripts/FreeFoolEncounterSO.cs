/*
 * A basic encounter that applies only when its configured character name appears in the given
 * list. The match is an exact string comparison through List.Contains.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "new_FreeFoolEncounter", menuName = "ScriptableObjects/Data/Encounters/FreeFool_Encounter", order = 1)]
public class FreeFoolEncounterSO : BasicEncounterSO
{
    [Header("Conditions, is character available")]
    [CharacterRef][SerializeField] private string _freeFool = "";

    public bool MeetsConditions(List<string> availableCharacters)
    {
        return availableCharacters.Contains(_freeFool);
    }
}
