/*
 * One call that tries to swap in an extra combat ambience event named by a string.
 */
using UnityEngine;

public interface IExtraCombatAmbienceOptions
{
    void TrySwapExtraCombatAmbienceEvent(string extraCombatName);
}
