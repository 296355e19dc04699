/// <summary>
/// Entity identifiers with fixed numbers; Default is an alias of None, which is zero. Values fall
/// in blocks: 1 to 21, 400 to 405, 500 to 515 and 10000 to 10001. Because each number is explicit,
/// reordering members never changes a stored value.
/// </summary>
public enum EntityIDs
{
    None = 0,
    Default = None,
    Agon = 1, Anton = 2, Arnold = 3, Bimini = 4, Boyle = 5, Clive = 6, Cranes = 7,
    Dimitri = 8, Gospel = 9, Griffin = 10, Hans = 11, Kleiver = 12, Leviat = 13, LongLiver = 14,
    Nowak = 15, Pearl = 16, Rags = 17, SmokeStacks = 18, Splig = 19, Thype = 20,
    Burnout = 21,

    Fogs = 400, Ichor = 401, Bronzo = 402, Mordrake = 403, Markus = 404, FireGuy = 405,

    RegretfulLady = 500, UnluckyChurchgoer = 501, StabbedGuy = 502, LostDogGuy = 503, 
    NameCaller = 504, PlayingDeadGuy = 505, ItchyGuy = 506, JubilantGuy = 507,
    FishHater = 508, UnlikeableSicko = 509, PanicMan = 510, AnxietyMan = 511,
    Jibberish = 512, WeirdCactus = 513, Admo = 514, PervertMessiah = 515,

    Zanguango = 10000, Bosch = 10001,
}
