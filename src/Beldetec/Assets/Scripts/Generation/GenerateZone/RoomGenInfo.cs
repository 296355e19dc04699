/*
 * ExitGenInfo holds the room an exit leads to; startConnectionExit starts at -1.
 */
using UnityEngine;

public class ExitGenInfo
{
    public RoomGenInfo room;
    public int startConnectionExit = -1;

    public ExitGenInfo(RoomGenInfo room)
    {
        this.room = room;
    }
}
