/*
 * Base for rules that give a local position at which to spawn something.
 */
using UnityEngine;

public abstract class BaseSpawnModifier : ScriptableObject
{
    public abstract Vector3 GetLocalSpawnPoint();
}
