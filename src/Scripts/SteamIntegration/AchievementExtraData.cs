/*
 * Kinds of extra achievement data; None is the default and BossSlap the only other kind.
 */
using UnityEngine;

public enum AchievementExtraDataInfoType
{
    None,
    BossSlap,
}
