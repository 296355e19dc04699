/*
 * Plays a character sound at a given world position.
 */
using UnityEngine;

public interface IOWCharManagerFunctions
{
    void PlayCharacterSound(Vector3 position);
}
