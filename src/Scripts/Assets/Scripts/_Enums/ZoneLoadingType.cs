// How the overworld scene loads the run's zone: a new zone starts, the run continues from the main menu,
// or the party comes back from a combat.
public enum ZoneLoadingType
{
    ZoneStart,
    MainMenu,
    Combat,
}
