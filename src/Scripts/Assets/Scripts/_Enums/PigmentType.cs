/// <summary>
/// Six pigments numbered 1 to 6; no member has the enum's default value of 0.
/// </summary>
public enum PigmentType
{
    Blue = 1, Purple = 2, Red = 3, Yellow = 4, Grey = 5, Green = 6
}
