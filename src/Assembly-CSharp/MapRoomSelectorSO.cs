// Chooses the rooms of a generated zone map: the first and last rooms, the normal rooms (each type between
// a minimum and a maximum count) and the single dead-end rooms (each type with a chance), anew for every zone.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Each generate call replaces its own list with a fresh random pick. The first and last rooms are
/// fixed fields and are never drawn.
/// </summary>
[CreateAssetMenu(fileName = "new_MapRoomSelector", menuName = "ScriptableObjects/Zone/Map Room Selector", order = 1)]
public class MapRoomSelectorSO : ScriptableObject
{
    /// <summary>
    /// One entry adds a random count, from minAmount up to maxAmount inclusive, of the same room
    /// type to the normal rooms.
    /// </summary>
    [System.Serializable]
    public class NormalRoomAmount
    {
        public RoomType roomType;
        [Min(0)] public int minAmount = 1;
        [Min(0)] public int maxAmount = 1;
    }

    /// <summary>
    /// One entry adds its room type at most once to the single rooms, with probability chance.
    /// </summary>
    [System.Serializable]
    public class SingleRoomChance
    {
        public RoomType roomType;
        [Range(0, 1)] public float chance = 1f;
    }

    [Header("Fixed Rooms")]
    [SerializeField] private RoomType _firstRoom = RoomType.Campfire;
    [SerializeField] private RoomType _lastRoom = RoomType.Boss;

    [Header("Random Rooms")]
    [SerializeField] private NormalRoomAmount[] _normalRooms = new NormalRoomAmount[0];
    [SerializeField] private SingleRoomChance[] _singleRooms = new SingleRoomChance[0];

    /// <summary>
    /// These arrays are private and not serialized, so Unity does not save them in the asset. They
    /// hold the last generated result until a reset or a regeneration.
    /// </summary>
    private RoomType[] _generatedNormalRooms = new RoomType[0];
    private RoomType[] _generatedSingleRooms = new RoomType[0];

    public RoomType FirstRoom => _firstRoom;
    public RoomType LastRoom => _lastRoom;
    /// <summary>
    /// The getter returns the stored array itself, so a caller that changes its elements changes
    /// the stored result.
    /// </summary>
    public RoomType[] GeneratedNormalRooms => _generatedNormalRooms;
    public RoomType[] GeneratedSingleRooms => _generatedSingleRooms;

    public void ResetGeneratedRooms()
    {
        _generatedNormalRooms = new RoomType[0];
        _generatedSingleRooms = new RoomType[0];
    }

    public void GenerateNewNormalRooms()
    {
        List<RoomType> rooms = new List<RoomType>();
        foreach (NormalRoomAmount room in _normalRooms)
        {
            // Unity's integer Random.Range excludes its maximum, so +1 makes maxAmount reachable.
            // For min 2 and max 4 it calls Range(2, 5), which gives 2, 3 or 4. A max below the min
            // is raised to the min, so min 3 and max 1 calls Range(3, 4), which always gives 3.
            int amount = Random.Range(room.minAmount, Mathf.Max(room.minAmount, room.maxAmount) + 1);
            // Copies are added grouped by type, in the order of _normalRooms. Nothing is shuffled
            // here.
            for (int i = 0; i < amount; i++) rooms.Add(room.roomType);
        }

        _generatedNormalRooms = rooms.ToArray();
    }

    public void GenerateNewSingleRooms()
    {
        List<RoomType> rooms = new List<RoomType>();
        foreach (SingleRoomChance room in _singleRooms)
        {
            // The float draw never goes above 1, so a chance of 1 always adds the room.
            if (Random.Range(0f, 1f) <= room.chance) rooms.Add(room.roomType);
        }

        _generatedSingleRooms = rooms.ToArray();
    }
}
