/*
 * Serializable pairing of a targeting asset with a list of intent types.
 */
using System;

[Serializable]
public class IntentTargetInfo
{
    public BaseCombatTargettingSO targets;
    public IntentType[] targetIntents;
}
