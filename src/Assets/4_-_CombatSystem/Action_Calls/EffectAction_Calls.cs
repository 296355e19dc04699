using System.Collections;
using UnityEngine;

/// <summary>
/// An action meant for what happens when a you simply want a collection of effects to execut: the execute is the only thing that matters
/// </summary>
public class EffectAction : CombatAction
{
    public EffectInfo[] _effects;
    public IUnit _caster;

    public EffectAction(EffectInfo[] effects, IUnit caster)
    {
        _effects = effects;
        _caster = caster;
    }

    public override IEnumerator Execute(CombatStats stats)
    {
        // The caster's side is read once before the loop, and every effect's targeting uses it.
        // The caster must be non-null.
        bool isCasterCharacter = _caster.IsUnitCharacter;
        int resultValue = 0;

        for (int i = 0; i < _effects.Length; i++)
        {
            var condition = _effects[i].condition;

            // A missing condition counts as met. Equals(null) also treats a destroyed Unity object
            // as missing.
            if (condition == null || condition.Equals(null) || condition.MeetCondition(_effects, i))
            {
                // An effect with no targeting gets an empty target array, and its target-slot flag
                // defaults to true.
                TargetSlotInfo[] targets = _effects[i].targets != null ? _effects[i].targets.GetTargets(stats.combatSlots, _caster.SlotID, isCasterCharacter) : new TargetSlotInfo[] { };
                bool areTargetSlots = _effects[i].targets != null ? _effects[i].targets.AreTargetSlots : true;

                // The result value is chained: each effect gets the previous effect's result, and
                // a failed effect still passes one on through FailEffect.
                resultValue = _effects[i].StartEffect(stats, _caster, targets, areTargetSlots, resultValue);
            }
            else
                resultValue = _effects[i].FailEffect(resultValue);

            // One frame passes after every effect, including failed ones. Three effects therefore
            // take at least three frames.
            yield return null;
        }
    }
}

/// <summary>
/// An action meant for what happens when you want a collection of effects to execute - but they skip all the UI: they are immediate
/// </summary>
public class ImmediateEffectAction : IImmediateAction
{
    public EffectInfo[] _effects;
    public IUnit _caster;

    public ImmediateEffectAction(EffectInfo[] effects, IUnit caster)
    {
        _effects = effects;
        _caster = caster;
    }

    public void Execute(CombatStats stats)
    {
        // This is the same logic as EffectAction without the per-frame yields, so the whole chain
        // runs inside one call. Keep the two loops in step.
        bool isCasterCharacter = _caster.IsUnitCharacter;
        int resultValue = 0;

        for (int i = 0; i < _effects.Length; i++)
        {
            var condition = _effects[i].condition;

            if (condition == null || condition.Equals(null) || condition.MeetCondition(_effects, i))
            {
                TargetSlotInfo[] targets = _effects[i].targets != null ? _effects[i].targets.GetTargets(stats.combatSlots, _caster.SlotID, isCasterCharacter) : new TargetSlotInfo[] { };
                bool areTargetSlots = _effects[i].targets != null ? _effects[i].targets.AreTargetSlots : true;

                resultValue = _effects[i].StartEffect(stats, _caster, targets, areTargetSlots, resultValue);
            }
            else
                resultValue = _effects[i].FailEffect(resultValue);
        }
    }
}
