/// <summary>
/// Music parameters, numbered implicitly from RevolaStand 0 to OsmanSplit 6.
/// </summary>
public enum MusicParameter
{
    RevolaStand,
    Ungod,
    Sax,
    Guitar,
    Piano,
    CharcarrionDead,
    OsmanSplit
}
