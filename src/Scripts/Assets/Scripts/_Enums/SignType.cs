public enum SignType
{
    None,
    // Characters (1-200)
    Agon = 1, Anton, Arnold, Bimini, Boyle, Clive, Cranes, Dimitri,
    Gospel, Griffin, Hans, Kleiver, Leviat, LongLiver, Nowak, Pearl,
    Rags, SmokeStacks, Splig, Thype,
    CranesCorpse,
    LeviatUnmasked, // In reality it is not a SIGN type, but it indicates that it is accepted by the dimension
                    // For simplicity's sake in the Item Interactions, I will count it here

    // Enemies
    Chordophone = 201, FlaMingGoa, Flarb, Flarblet, GigglingMinister, Goa, InHerImage, InHisImage,
    JumbleGutsClotted, JumbleGutsFlummoxing, JumbleGutsHollowing, JumbleGutsWaning,

    Keko, ManicHips, ManicMan, MobyDong, MudLung, Mung, Mungie,
    MunglingMudLung, MusicMan, NextOfKin, Psaltery, Revola, Sepulchre,
    ShiveringHommunculus, SingingStone, SpoggleResonant,
    SpoggleRuminating, SpoggleSpitfire, SpoggleWrithing,
    Ungod, Voboola, Woodwind, WrigglingSacrifice,
    Wringle, Zeitgeist, SkinningHommunculus,
    GuntGizood, Kekastle, Xiphactinus, ChoirBoy, Scrungie, TaMaGoa, Conductor,

    // Bosses
    Charcarrion_BOSS = 401, Heaven_BOSS, Hickory_BOSS, Mobius_BOSS, OsmanSinnoks_BOSS,
    Ouroboros_BOSS, PitifulCorpse_BOSS, Roids_BOSS, SmoothSkin_BOSS, TriggerFingers_BOSS,

    // NPCs
    Mog = 601, RegretfulLady, UnluckyChurchgoer, StabbedGuy, LostDogGuy, NameCaller,
    Fogs, Ichor, Bronzo, Mordrake, Markus, FireGuy, RevolaCorpse, BronzoHat,
    PlayingDeadGuy, ItchyGuy, JubilantGuy, FishHater, UnlikeableSicko, PanicMan,
    AnxietyMan, Jibberish, WeirdCactus, Admo, PervertMessiah,

    // Room entities
    Fools = 801, Shop, Prize, MoneyChest,
}

public enum SpecialSceneType
{
    None, BadEasyEnding, GoodEasyEnding, HardEnding
}
