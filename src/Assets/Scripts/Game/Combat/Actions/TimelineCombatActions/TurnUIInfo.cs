// What the timeline UI shows of one enemy turn: its slot in the UI timeline (the player's slot not counted),
// the enemy, the ability slot it will use and whether it is hidden (confusion, or the enemy hides its turns).
public struct TurnUIInfo
{
    public int timeSlotID;
    public int enemyID;
    public int abilitySlotID;
    public bool isSecret;

    public TurnUIInfo(int timeSlotID, int enemyID, int abilitySlotID, bool isSecret)
    {
        this.timeSlotID = timeSlotID;
        this.enemyID = enemyID;
        this.abilitySlotID = abilitySlotID;
        this.isSecret = isSecret;
    }
}
