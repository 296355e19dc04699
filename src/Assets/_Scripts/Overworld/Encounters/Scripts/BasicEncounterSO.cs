/*
 * Inspector-set data for a basic overworld encounter: the NPC entity IDs, a sign type, a dialogue
 * reference exposed read-only through DialoguePath, and the encounter room name.
 */
using UnityEngine;

[CreateAssetMenuAttribute(fileName = "new_BasicEncounter", menuName = "ScriptableObjects/Data/Encounters/Basic_Encounter", order = 1)]
public class BasicEncounterSO : ScriptableObject
{
    [Header("Basic")]
    public EntityIDs[] npcEntityIDs;
    public SignType signType;

    public string DialoguePath => _dialogue;

    [Header("Dialogue")]
    [DialogueRef][SerializeField] private string _dialogue = "";

    [Header("Room")]
    [EncounterRoomPrefabsRef] public string encounterRoom = "";
}
