/// <summary>
/// Six card type groups; Misc is zero, so an unset value reads as Misc.
/// </summary>
public enum CardTypeGroup { Misc, Quest, Enemies, SellingPoints, Prizes, Encounters, }
