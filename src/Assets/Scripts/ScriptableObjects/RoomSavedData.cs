/*
 * Flat, serializable snapshots of runtime objects for saving: a room's map state, the player's
 * currency, characters and items, and each character's stats. Each constructor copies values out
 * of the live object, and assets are recorded by name instead of by reference.
 */
using UnityEngine;

[System.Serializable]
public class RoomSaveData
{
    public int roomID;
    public RoomType roomType;
    public int[] gridPosition;
    public bool isImportant;
    public string roomPrefabName;
    public int[] connectedRoomIDs;
    public bool isHidden;
    public bool isKnown;
    public bool isAccessible;

    public RoomSaveData(RoomData room)
    {
        roomID = room.RoomID;
        roomType = room.RoomType;

        Vector2Int gridPos = room.GridPosition;
        // The Vector2Int is stored as a two-element array [x, y].
        gridPosition = new int[] { gridPos.x, gridPos.y };

        isImportant = room.IsImportant;
        roomPrefabName = room.RoomPrefabName;

        // Copied element by element, so the save has its own array separate from the room's.
        connectedRoomIDs = new int[room.ConnectedRoomIDs.Length];
        for (int i = 0; i < connectedRoomIDs.Length; i++)
        {
            connectedRoomIDs[i] = room.ConnectedRoomIDs[i];
        }

        isHidden = room.IsHidden;
        isKnown = room.IsKnown;
        isAccessible = room.IsAccessible;
    }
}

[System.Serializable]
public class PlayerSaveData
{
    public int currency = 0;
    public CharacterSaveData[] characterList;
    public string[] itemPathNameList;
    public PlayerSaveData() { }

    public PlayerSaveData(PlayerInGameData player)
    {
        currency = player.PlayerCurrency;

        #region Assets Preparation
        IMinimalCharacterInfo[] characterSOs = player.CharacterListData;
        characterList = new CharacterSaveData[characterSOs.Length];

        //CHARACTERS
        for (int i = 0; i < characterList.Length; i++)
        {
            // The Equals(null) check also catches Unity objects that were destroyed, which a plain
            // reference test through the interface misses. Empty slots stay null, so each index
            // still matches its position in the list.
            if (characterSOs[i] == null || characterSOs[i].Equals(null)) characterList[i] = null;
            else characterList[i] = new CharacterSaveData(characterSOs[i]);
        }

        //ITEMS
        IMinimalItemInfo[] itemSOs = player.ItemListData;
        itemPathNameList = new string[itemSOs.Length];

        for (int i = 0; i < itemPathNameList.Length; i++)
        {
            // Missing items are saved as an empty string, which keeps item positions aligned.
            if (itemSOs[i] == null || itemSOs[i].Equals(null)) itemPathNameList[i] = "";
            else itemPathNameList[i] = itemSOs[i].Item.name;
        }
        #endregion
    }
}

[System.Serializable]
public class CharacterSaveData
{
    public string characterPathName;
    public bool isMainCharacter;
    public int itemSlot;
    public int partySlot;
    public int rank;
    public int firstAbility;
    public int secondAbility;
    public int currentHealth;

    public CharacterSaveData() { }

    public CharacterSaveData(IMinimalCharacterInfo data)
    {
        // The character is saved by its asset name.
        characterPathName = data.Character.name;
        isMainCharacter = data.IsMainCharacter;
        itemSlot = data.ItemSlot;
        partySlot = data.PartySlot;
        rank = data.Rank;
        firstAbility = data.FirstAbility;
        secondAbility = data.SecondAbility;
        currentHealth = data.CurrentHealth;
    }
}
