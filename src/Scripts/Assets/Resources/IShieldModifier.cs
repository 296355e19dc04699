/// <summary>
/// Maps a shield amount to a modified int amount.
/// </summary>
public interface IShieldModifier
{
    int CalculateShieldModifier(int amount);
}
