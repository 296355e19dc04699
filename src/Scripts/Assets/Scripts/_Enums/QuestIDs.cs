using UnityEngine;

/// <summary>
/// Values are explicit. The first block runs 0-19 without gaps.
/// </summary>
public enum QuestIDs
{
    AntonQuest = 0,
    SpligQuest = 1,
    Pearl01Quest = 2,

    ThypeQuest = 3,
    GriffinQuest = 4,

    ArnoldQuest = 5,
    DimitriQuest = 6,

    LongLiverQuest = 7,
    CliveQuest = 8,

    KleiverQuest = 9,
    CranesQuest = 10,

    AgonQuest = 11,
    RagsQuest = 12,

    SmokeStacksQuest = 13,
    LeviatQuest = 14,

    GospelQuest = 15,
    BiminiQuest = 16,

    BoyleQuest = 17,
    HansQuest = 18,

    Pearl02Quest = 19,

    // Starting quest for Chunk 2 are after these values
    FogsQuest1 = 200,
    FogsQuest2 = 201,
    FogsQuest3 = 202,

    /// <summary>
    /// Each NPC chain in the later block gets ten values: Fogs 200, Ichor 210, Bronzo 220, Mordrake
    /// 230.
    /// </summary>
    IchorQuest1 = 210,
    IchorQuest2 = 211,
    IchorQuest3 = 212,
    IchorQuest4 = 213,

    BronzoQuest1 = 220,
    BronzoQuest2 = 221,
    BronzoQuest3 = 222,
    BronzoQuest4 = 223,
    BronzoQuest5 = 224,
    BronzoQuest6 = 225, // After getting Bronzo's passive
    BronzoQuestEnd = 226, // When you give Bronzo's hat back and Mordrake appears

    MordrakeQuest1 = 230,
    MordrakeQuest2 = 231,

}
