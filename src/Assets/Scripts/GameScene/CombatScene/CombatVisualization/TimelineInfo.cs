// The combat UI's record of one timeline slot, kept to show the enemy and ability behind it when it is selected.
public struct TimelineInfo
{
    public int enemyID;
    public int abilitySlotID;
    public bool isSecret;

    public TimelineInfo(TurnUIInfo turn)
    {
        enemyID = turn.enemyID;
        abilitySlotID = turn.abilitySlotID;
        isSecret = turn.isSecret;
    }
}
