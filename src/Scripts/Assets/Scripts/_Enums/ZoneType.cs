// The game's zones (areas): a zone database names its zone, which picks backgrounds, portals and overworld sounds.
public enum ZoneType
{
    None,
    FarShore,
    Orpheum,
    Garden,
    Pit,
}
