/*
 * Awake passes the serialized environment prefabs to the CombatArtGymOperations on the same
 * GameObject, which builds the test environments from them.
 */
using UnityEngine;

public class CombatArtGym : MonoBehaviour {
    [Header("Environments")]
    [SerializeField] private CombatEnvironmentHandler[] _environmentPrefabs;

    private CombatArtGymOperations data;

    private void Awake() {
        data = GetComponent<CombatArtGymOperations>();
        data.InitializeEnvironments(_environmentPrefabs);
    }
}
