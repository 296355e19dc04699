/// <summary>
/// Main overworld panels: party characters, party items, fools, shop and rank up.
/// </summary>
public enum OverworldMainUIType
{
    PartyCharacter, PartyItem, Fools, Shop, RankUp
}
