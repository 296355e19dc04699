// One turn of the timeline's round: who plays it (the player or an enemy) and, for an enemy, the ability slot it will use.
public class TurnInfo
{
    public ITurn turnUnit;
    public int abilitySlot;
    public bool isPlayer;

    public TurnInfo(ITurn turnUnit, int abilitySlot, bool isPlayer)
    {
        this.turnUnit = turnUnit;
        this.abilitySlot = abilitySlot;
        this.isPlayer = isPlayer;
    }
}
