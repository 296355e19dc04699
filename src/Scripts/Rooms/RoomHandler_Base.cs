/*
 * Common base for overworld rooms. Subclasses supply their selectable items, ambience and room
 * state, and fill themselves from game, run and zone data in PopulateRoom, reached through
 * FullyPopulateRoom. The shared methods lock, unlock, disable or hide the items as a group and
 * toggle the room's GameObject.
 */
using static Tools.NtfUtils;
using UnityEngine;

public abstract class BaseRoomHandler : MonoBehaviour
{
    //abstract, must be overrited
    protected abstract BaseRoomItem[] RoomSelectables { get; }
    public abstract bool HasRoomAmbience { get; }
    public abstract AmbienceType AmbienceType { get; }
    public abstract OverworldRoomState GetRoomState { get; }
    
    protected abstract void PopulateRoom(IGameCheckData gameData, IMinimalRunInfoData runData, IMinimalZoneInfoData zoneData, int dataID);
    public abstract void PrepareRoom();

    //virtual, choose if to override or not
    public virtual bool IsPhisicallySolved => true;

    public virtual void UpdateRoom() { }

    //shared, to optimize when updating the rooms
    #region SHARED FUNCTIONS

    public void FullyPopulateRoom(IGameCheckData gameData, IMinimalRunInfoData runData, IMinimalZoneInfoData zoneData, int dataID)
    {
        PopulateRoom(gameData, runData, zoneData, dataID);
    }

    public void LockRoom()
    {
        foreach (var selectable in RoomSelectables) {
            selectable.LockItem();
        }
    }

    public void UnlockRoom()
    {
        foreach (var selectable in RoomSelectables) {
            selectable.UnlockItem();
        }
    }

    public void ShowRoom()
    {
        gameObject.SetActive(true);
    }

    public void HideRoom()
    {
        gameObject.SetActive(false);
    }

    //remove the main selectable of the room for the item/gimick pick
    public void DisableAndHideMainSelectables()
    {
        // Only items not flagged as extra are disabled and hidden; extra items stay usable.
        foreach (var item in RoomSelectables) {
            if(item.IsExtraItem == false) {
                item.DisableItem();
                item.HideItem();
            }
        }
    }

    #endregion
}
