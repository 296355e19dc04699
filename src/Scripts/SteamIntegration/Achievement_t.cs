// One achievement's data: its name, description and sprite, and whether it was unlocked (kept offline, no Steam client).
using UnityEngine;

[System.Serializable]
public class Achievement_t
{
    public Achievement m_eAchievementID;
    public string m_strName = "";
    public string m_strDescription = "";
    public Sprite m_unlockedSprite;
    public AchievementExtraDataInfoType m_extraInfoType = AchievementExtraDataInfoType.None;

    [System.NonSerialized]
    public bool m_offlinebAchieved;

    public Achievement_t() { }

    public Achievement_t(Achievement achievementID)
    {
        m_eAchievementID = achievementID;
        m_strName = achievementID.ToString();
    }
}
