/// <summary>
/// Tooltip sources across characters, enemies, the timeline, info panels and the mana bars.
/// </summary>
public enum TooltipType
{
    Character, ChStatus, ChField, Enemy, EnStatus, EnField, Timeline, InfoPortrait,
    InfoPassive, InfoStatus, InfoField, InfoAttack,
    LuckyBlue,
    ManaBar, YellowBar, Overflow,
}
