// The IDs of the game's unlockables (zones, bosses, endings, misc, NPCs); UnlockablesDatabase maps each to its UnlockableData.
public enum UnlockableID
{
    None,

    // Zones
    FarShore,
    Orpheum,
    Garden,
    FarShoreNoCasualtiesHard,
    OrpheumNoCasualtiesHard,
    GardenNoCasualtiesHard,
    AllZonesNoCasualtiesHard,

    // Bosses
    Roids,
    Hickory,
    TriggerFingers,
    Mobius,
    TheOuroboros,
    Charcarrion,
    Smoothskin,
    PitifulCorpse,
    OsmanSinnoks,
    Heaven,
    BossSlap,
    AllBosses,
    AllBossesSlap,

    // Endings
    Ending_CorpseKill,
    Ending_CorpseSave,
    Ending_HardMode,
    Ending_GameOver,
    NoNowakHardEnd,

    // Misc
    BasicSpeedrun,
    FirstTutorial, // the first tutorial's end (its dialogue's <<Unlock>>): a new game's second party member

    // NPCs (unlocked by their dialogues' <<Unlock>>)
    Bronzo,
}
