/// <summary>
/// An immediate, non-coroutine action that ends the player's turn directly.
/// </summary>
public class PlayerNextTurnPressedImmediateAction : IImmediateAction
{
    public void Execute(CombatStats stats)
    {
        stats.playerCombat.EndTurn();
    }
}
