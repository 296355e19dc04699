// The combat scene's environment (a prefab loaded by name): its props (one picked at random when it starts),
// its extra ambience sound, its extra behaviour set from the game data, and its interactive part if it has one.
using FMODUnity;
using UnityEngine;

public class CombatEnvironmentHandler : MonoBehaviour
{
    [Header("Props")]
    [SerializeField] private GameObject[] _propPrefabs = new GameObject[0];
    [SerializeField] private Transform _propLocator;

    [Header("Ambience")]
    [SerializeField, EventRef] private string _extraAmbienceSound = "";

    [Header("Extra Data")]
    [SerializeField] private ExtraEnvironmentBehaviour _extraBehaviour;
    [SerializeField] private InteractiveEnvironmentHandler _interactiveHandler;

    public GameObject[] PropPrefabs => _propPrefabs;
    public bool HasExtraAmbience => !string.IsNullOrEmpty(_extraAmbienceSound);
    public string ExtraAmbienceSound => _extraAmbienceSound;

    private void Awake()
    {
        if (_propPrefabs == null || _propPrefabs.Length == 0) { return; }

        GameObject prop = _propPrefabs[Random.Range(0, _propPrefabs.Length)];
        if (prop != null) { Instantiate(prop, _propLocator != null ? _propLocator : transform); }
    }

    public void InitializeExtraData(IGameCheckData gameCheckDB)
    {
        if (_extraBehaviour != null) { _extraBehaviour.SetUpExtraEnvironment(gameCheckDB); }
    }

    public void SetUpNotifications(Notifications notifications)
    {
        if (_interactiveHandler != null) { _interactiveHandler.SetUpNotifications(notifications); }
    }

    public void TriggerInteractiveEnvironment(IExtraCombatAmbienceOptions audioOptions, int id)
    {
        if (_interactiveHandler != null) { _interactiveHandler.TriggerEnvironment(audioOptions, id); }
    }
}
