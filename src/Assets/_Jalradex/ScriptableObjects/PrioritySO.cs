/*
 * Wraps one integer priority value as an asset made from the editor's create menu.
 */
using UnityEngine;

[CreateAssetMenu(
    fileName = "new_Priority",
    menuName = "ScriptableObjects/Enums/Priority",
    order = 1)]
public class PrioritySO : ScriptableObject
{
    public int priorityValue;
}
