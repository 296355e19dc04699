using System;

[Serializable]
public class EffectInfo
{
    //false so that it doesn't have problems if two effects in a row both have false conditions
    public bool EffectSuccess
    {
        get; private set;
    }

    public EffectConditionSO condition;
    public BaseCombatTargettingSO targets;
    public EffectSO effect;
    public int entryVariable;

    public int StartEffect(CombatStats stats, IUnit caster, TargetSlotInfo[] possibleTargets, bool areTargetSlots,
        int previousExitValue)
    {
        // Set before PerformEffect so the value is in place during that call.
        effect.PreviousExitValue = previousExitValue;
        EffectSuccess = effect.PerformEffect(stats, caster, possibleTargets, areTargetSlots, entryVariable, out int exitValue);
        return exitValue;
    }

    public int FailEffect(int previousExitValue)
    {
        // Still passed on even though this effect is skipped.
        effect.PreviousExitValue = previousExitValue;

        // A failed effect always hands 0 to the next one.
        int exitValue = 0;

        EffectSuccess = false;
        return exitValue;
    }
}
