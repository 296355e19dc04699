/// <summary>
/// Room kinds, numbered implicitly from Prop 0 to Sacrifice 8.
/// </summary>
public enum RoomType
{
    Prop, Enemy, Boss, Prize, Campfire, Shop, Fools, Void, Sacrifice
}
