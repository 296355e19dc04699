/*
 * A tutorial trigger that fires its tutorial unconditionally whenever its one configured
 * notification arrives.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_Basic_OWTTA", menuName = "ScriptableObjects/Tutorial/OW Actions/Basic", order = 1)]
public class BasicOWTTA : OverworldTutorialTriggerAction
{
    protected override void TryTriggerTutorial(object sender, object args)
    {
        OnTriggerTutorial();
    }
}
