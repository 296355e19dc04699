/*
 * Character definition asset holding the name, entity id, health colour, basic ability, per-rank
 * health and abilities, passives, sprites, dialogue speaker and sound events. Rank-dependent
 * lookups go through ClampRank, which pulls any rank index into the range of the ranked data array
 * before it is used. When that array is null or empty, the rank falls back to 0 and GetMaxHealth
 * returns 1 without indexing it.
 */
using UnityEngine;
using FMODUnity;

[CreateAssetMenu(fileName = "new_CharacterData", menuName = "ScriptableObjects/Data/Character", order = 1)]
public class CharacterSO : ScriptableObject
{
    [Header("Basic")]
    public string characterName;
    public EntityIDs characterEntityID;
    public ManaColorSO healthColor;

    public CharacterAbility basicCharAbility;
    public bool usesBasicAbility = true;

    [Header("Rank data")]
    public bool usesAllAbilities;
    public CharacterRankedData[] rankedData = new CharacterRankedData[] { new CharacterRankedData() };

    public bool HasRankedData { get { return rankedData != null && rankedData.Length > 0; } }

    /// <summary>
    /// The rank is clamped into 0..Length-1. For example, with 3 ranks, rank 5 becomes 2 and -1
    /// becomes 0. Without ranked data the result is 0.
    /// </summary>
    public int ClampRank(int rank)
    {
        return HasRankedData ? Mathf.Clamp(rank, 0, rankedData.Length - 1) : 0;
    }

    public int GetMaxHealth(int rank)
    {
        //clamping needed in all three getters to prevent errors in cases where
        //character objects created from saved data are older version
        rank = ClampRank(rank);

        if (!HasRankedData)
        {
            return 1;
        }

        return rankedData[rank].health;
    }

    [Header("Passives")]
    public BasePassiveAbilitySO[] passiveAbilities;

    //Art and animation
    [Header("Art and animation")]
    public RuntimeAnimatorController characterAnimator;
    public Sprite characterSprite;
    public Sprite characterBackSprite;
    public ExtraCharacterCombatSpritesSO extraCombatSprites;
    public Sprite characterOWSprite;

    //Dialogue
    [Header("Dialogue")]
    [SpeakerDataRef]
    public string speakerDataName;

    //Sounds
    [Header("Sounds")]
    [EventRef]
    public string damageSound;
    [EventRef]
    public string deathSound;
    [EventRef]
    public string dxSound;

    public bool movesOnOverworld = true;
}
