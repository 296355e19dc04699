/*
 * Holds inspector-assigned lists of room names, one list per combination of room exits, and turns
 * a requested exit combination into a resource path for one randomly chosen room.
 * GetRandomRoomPath picks the list matching the RoomDirType, draws a random entry, and prefixes it
 * with Levels, the optional extra folder and the combination's enum name.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "new_ZoneRoomsDB", menuName = "ScriptableObjects/Generation/ZoneRoomsDB", order = 1)]
public class ZoneRoomsDB : ScriptableObject {
    /// <summary>
    /// Optional subfolder placed after Levels; an empty string leaves this segment out.
    /// </summary>
    [SerializeField] public string _extraFolder;
    //1 exit
    [SerializeField] string[] _1n;
    [SerializeField] string[] _1s;
    [SerializeField] string[] _1e;
    [SerializeField] string[] _1w;
    //2 exits
    [SerializeField] string[] _2ns;
    [SerializeField] string[] _2ne;
    [SerializeField] string[] _2nw;
    [SerializeField] string[] _2se;
    [SerializeField] string[] _2sw;
    [SerializeField] string[] _2ew;
    //3 exits
    [SerializeField] string[] _3nse;
    [SerializeField] string[] _3nsw;
    [SerializeField] string[] _3new;
    [SerializeField] string[] _3sew;
    //4 exits
    [SerializeField] string[] _4nsew;

    public string GetRandomRoomPath(RoomDirType roomType) {
        string[] arrayToUse;
        switch (roomType) {
            case RoomDirType.N:
                arrayToUse = _1n;
                break;
            case RoomDirType.S:
                arrayToUse= _1s;
                break;
            case RoomDirType.E:
                arrayToUse = _1e;
                break;
            case RoomDirType.W:
                arrayToUse = _1w;
                break;
            case RoomDirType.NS:
                arrayToUse = _2ns;
                break;
            case RoomDirType.NE:
                arrayToUse = _2ne;
                break;
            case RoomDirType.NW:
                arrayToUse = _2nw;
                break;
            case RoomDirType.SE:
                arrayToUse = _2se;
                break;
            case RoomDirType.SW:
                arrayToUse = _2sw;
                break;
            case RoomDirType.EW:
                arrayToUse = _2ew;
                break;
            case RoomDirType.NSE:
                arrayToUse = _3nse;
                break;
            case RoomDirType.NSW:
                arrayToUse = _3nsw;
                break;
            case RoomDirType.NEW:
                arrayToUse = _3new;
                break;
            case RoomDirType.SEW:
                arrayToUse = _3sew;
                break;
            // Any RoomDirType not matched above, the four-exit one included, uses the four-exit
            // list.
            default:
                arrayToUse = _4nsew;
                break;
        }

        // The int overload of Random.Range excludes the upper bound, so the index runs from 0 to
        // Length-1; an empty or unassigned list makes the lookup throw.
        int randomIndex = Random.Range(0, arrayToUse.Length);
        string room = arrayToUse[randomIndex];

        // For example, NE with folder Cave and room a gives Levels/Cave/NE/a, since the folder
        // segment is the enum member's name.
        return "Levels/" +(_extraFolder == "" ? "" : _extraFolder +"/") + roomType.ToString()+"/" + room;
    }
}
