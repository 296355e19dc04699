// The part of a combat environment that reacts to the fight: by default it shows the alternative look chosen by id
// (CombatEnvironmentParameter) and swaps to that look's extra ambience; subclasses listen to notifications too.
using FMODUnity;
using UnityEngine;

public class InteractiveEnvironmentHandler : MonoBehaviour
{
    [Header("Alternative Environments")]
    [SerializeField] private GameObject[] _environments = new GameObject[0];
    [SerializeField, EventRef] private string[] _environmentAmbiences = new string[0];

    public virtual void SetUpNotifications(Notifications notifications)
    {
    }

    public virtual void TriggerEnvironment(IExtraCombatAmbienceOptions audioOptions, int id)
    {
        if (id < 0 || id >= _environments.Length) { return; }

        for (int i = 0; i < _environments.Length; i++)
        {
            if (_environments[i] != null) { _environments[i].SetActive(i == id); }
        }

        if (id < _environmentAmbiences.Length && _environmentAmbiences[id] != "")
        {
            audioOptions?.TrySwapExtraCombatAmbienceEvent(_environmentAmbiences[id]);
        }
    }
}
