/*
 * Ten achievement unlock categories, numbered from zero in declared order.
 */
using UnityEngine;

public enum AchievementUnlockType
{
    BrutalOrchestra,
    Narrative,
    PartyMembers,
    Bosses,
    TheWitness,
    TheDivine,
    Strangers,
    Areas,
    Comedies,
    Tragedies,
}
