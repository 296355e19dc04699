/*
 * Builds a zone's room graph on a grid as a coroutine, yielding every 100 steps counted across all
 * phases. Three walkers take turns stepping from the start cell, placing the normal rooms one per
 * new cell and linking each step's two rooms both ways. A breadth-first pass then measures
 * distance from the start and collects open sides that face empty cells. The last room goes on the
 * farthest of these and single rooms on random others, and finally enemy rooms are ranked by
 * distance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Tools;

public class NewZoneGeneration
{
    public Dictionary<Vector2Int, RoomGenInfo> rooms = new Dictionary<Vector2Int, RoomGenInfo>();
    public HashSet<Vector2Int> idConnections = new HashSet<Vector2Int>();
    /// <summary>
    /// Per-type counters that supply each room's 1-based id within its type.
    /// </summary>
    public Dictionary<RoomType, int> roomTypeCount = new Dictionary<RoomType, int>();

    private List<RoomGenInfo> _enemyRooms = new List<RoomGenInfo>();
    
    public IEnumerator GenerateZone(RoomType firstRoom, RoomType[] normalRooms, RoomType[] singleRooms, RoomType lastRoom)
    {
        const int stepsperiteration = 100;
        int totalsteps = 0;

        int id;

        Vector2Int startPos = new Vector2Int(0,0);
        Vector2Int gridSize = new Vector2Int(7, 7);

        GameMap map = new GameMap(startPos, gridSize);

        List<RoomType> nextRooms = new List<RoomType>();

        //Add Initial Room

        id = GetIncreasedRoomTypeCount(firstRoom);
        // rooms.Count is read before the Add, so rooms are numbered 0, 1, 2 in creation order.
        RoomGenInfo startRoomInfo = new RoomGenInfo(rooms.Count, id, startPos, firstRoom, true);
        rooms.Add(startPos, startRoomInfo);
        TryFillEnemyRoomList(startRoomInfo);

        Vector2Int[] walkers = new Vector2Int[3] { startPos, startPos, startPos };
        Vector2Int[] oldWalkers = new Vector2Int[3] { startPos, startPos, startPos };

        nextRooms.AddRange(normalRooms);
        int walkerIndex = 0;

        while(nextRooms.Count > 0)
        {
            // Walkers take turns in round-robin order, and each keeps its own position.
            Vector2Int walkerPos = walkers[walkerIndex];
            Vector2Int newPos = map.WalkRandom(walkerPos);

            // A new cell takes a random remaining normal room; the loop ends once all normal rooms
            // are placed.
            if (!rooms.ContainsKey(newPos))
            {
                int index = Random.Range(0, nextRooms.Count);
                
                id = GetIncreasedRoomTypeCount(nextRooms[index]);
                RoomGenInfo newRoomInfo = new RoomGenInfo(rooms.Count, id, newPos, nextRooms[index], false);
                nextRooms.RemoveAt(index);
                rooms.Add(newPos, newRoomInfo);
                TryFillEnemyRoomList(newRoomInfo);

                RoomGenInfo walkRoom = rooms[walkerPos];

                walkRoom.TryConnectRoom(newRoomInfo, newPos - walkerPos);
                newRoomInfo.TryConnectRoom(walkRoom, walkerPos - newPos);

                TryAddIDConnection(walkRoom.RoomID, newRoomInfo.RoomID);
            }
            else
            {
                // Stepping onto an existing room still links the two, which can add a loop to the
                // graph; the HashSet ignores a pair already linked.
                RoomGenInfo newR = rooms[newPos];
                RoomGenInfo r = rooms[walkerPos];

                r.TryConnectRoom(newR, newPos - walkerPos);
                newR.TryConnectRoom(r, walkerPos - newPos);

                TryAddIDConnection(r.RoomID, newR.RoomID);
            }

            oldWalkers[walkerIndex] = walkers[walkerIndex];
            walkers[walkerIndex] = newPos;

            walkerIndex++;
            if(walkerIndex >= walkers.Length)
            {
                walkerIndex = 0;
            }

            totalsteps++;
            if(totalsteps % stepsperiteration == 0)
            {
                // When run with StartCoroutine, yield null resumes on the next frame.
                yield return null;
            }
        }

        List<RoomGenInfo> firstCheckRooms = new List<RoomGenInfo>();
        List<RoomGenInfo>  secondCheckRooms = new List<RoomGenInfo>();
        List<RoomConnection> deadEndCons = new List<RoomConnection>();

        startRoomInfo = rooms[startPos];
        // The start is given -1 as its parent's distance; every other room is updated from the
        // room that reached it.
        startRoomInfo.TryUpdateDistance(-1);

        firstCheckRooms.Add(startRoomInfo);

        while (firstCheckRooms.Count > 0)
        {
            // Taking from index 0 makes firstCheckRooms a queue, so rooms are visited breadth
            // first, while secondCheckRooms marks those already taken.
            RoomGenInfo r = firstCheckRooms[0];
            firstCheckRooms.RemoveAt(0);

            secondCheckRooms.Add(r);

            for (int i = 0; i < r.Exits.Length; i++)
            {
                // Exits are indexed in step with GameMap.directions. An unlinked side counts as a
                // dead end only when its neighbour cell is empty, so an unlinked side next to a
                // room is skipped, and an empty cell touching two rooms is listed twice.
                if (r.Exits[i] == null)
                {
                    if (!rooms.ContainsKey(r.GridPosition + GameMap.directions[i]))
                    {
                        deadEndCons.Add(new RoomConnection(r.GridPosition, GameMap.directions[i]));
                    }
                    continue;
                }

                RoomGenInfo nr = r.Exits[i].room;

                nr.TryUpdateDistance(r.DistanceFromStart);

                if (!secondCheckRooms.Contains(nr) && !firstCheckRooms.Contains(nr))
                {
                    firstCheckRooms.Add(nr);
                }
            }

            totalsteps++;
            if (totalsteps % stepsperiteration == 0)
            {
                yield return null;
            }
        }

        int firstConectionIndex = 0;
        // Expects at least one dead end. Strict > keeps the earliest of rooms tied at the greatest
        // distance.
        RoomGenInfo targetRoom = rooms[deadEndCons[0].room];
        for (int i = 1; i < deadEndCons.Count; i++)
        {
            RoomGenInfo currentRoom = rooms[deadEndCons[i].room];

            if (currentRoom.DistanceFromStart > targetRoom.DistanceFromStart)
            {
                targetRoom = currentRoom;
                firstConectionIndex = i;
            }
        }

        Vector2Int finalRoomPos = targetRoom.GridPosition + deadEndCons[firstConectionIndex].direction;
        id = GetIncreasedRoomTypeCount(lastRoom);
        RoomGenInfo firstEndRoom = new RoomGenInfo(rooms.Count, id, finalRoomPos, lastRoom, true);
        // The end room's distance is updated from the room it hangs off.
        firstEndRoom.TryUpdateDistance(targetRoom.DistanceFromStart);
        rooms.Add(finalRoomPos, firstEndRoom);
        TryFillEnemyRoomList(firstEndRoom);

        targetRoom.TryConnectRoom(firstEndRoom, deadEndCons[firstConectionIndex].direction);
        firstEndRoom.TryConnectRoom(targetRoom, -deadEndCons[firstConectionIndex].direction);

        TryAddIDConnection(targetRoom.RoomID, firstEndRoom.RoomID);

        deadEndCons.RemoveAt(firstConectionIndex);

        nextRooms.AddRange(singleRooms);

        // Stops when either list runs out, so leftover single rooms are dropped once dead ends are
        // used up. Rooms placed here add no new dead ends.
        while (nextRooms.Count > 0 && deadEndCons.Count > 0)
        {
            int index = Random.Range(0, deadEndCons.Count);
            Vector2Int tentativePos = deadEndCons[index].room + deadEndCons[index].direction;

            // A cell already filled, such as one listed from two rooms or taken by the end room,
            // is simply discarded.
            if (!rooms.ContainsKey(tentativePos))
            {
                int r = Random.Range(0, nextRooms.Count);

                id = GetIncreasedRoomTypeCount(nextRooms[r]);
                RoomGenInfo tentative = new RoomGenInfo(rooms.Count, id, tentativePos, nextRooms[r], true);
                nextRooms.RemoveAt(r);

                targetRoom = rooms[deadEndCons[index].room];
                tentative.TryUpdateDistance(targetRoom.DistanceFromStart);
                rooms.Add(tentativePos, tentative);
                TryFillEnemyRoomList(tentative);

                targetRoom.TryConnectRoom(tentative, deadEndCons[index].direction);
                tentative.TryConnectRoom(targetRoom, -deadEndCons[index].direction);

                TryAddIDConnection(targetRoom.RoomID, tentative.RoomID);
            }

            deadEndCons.RemoveAt(index);

            totalsteps++;
            if (totalsteps % stepsperiteration == 0)
            {
                yield return null;
            }
        }

        // List.Sort is not stable, so enemy rooms at equal distance may come in any order.
        _enemyRooms.Sort(delegate (RoomGenInfo x, RoomGenInfo y)
        {
            return x.DistanceFromStart.CompareTo(y.DistanceFromStart);
        });
        for (int i = 0; i < _enemyRooms.Count; i++)
        {
            // Passes each enemy room its rank, 0 for the nearest.
            _enemyRooms[i].ChangeRoomTypeID(i);
        }
    }

    public int GetRoomTypeCount(RoomType room)
    {
        if (roomTypeCount.TryGetValue(room, out int count))
        {
            return count;
        }

        // A type never placed counts as 0.
        return 0;
    }
    /// <summary>
    /// The first use of a type returns 1, the next 2, and so on.
    /// </summary>
    private int GetIncreasedRoomTypeCount(RoomType room)
    {
        int count;

        if (roomTypeCount.TryGetValue(room, out count))
        {
            count++;
            roomTypeCount[room] = count;
        }
        else
        {
            count = 1;
            roomTypeCount.Add(room, count);
        }

        return count;
    }

    private void TryFillEnemyRoomList(RoomGenInfo room)
    {
        if (room.RoomType == RoomType.Enemy)
        {
            _enemyRooms.Add(room);
        }
    }

    private void TryAddIDConnection(int id1, int id2)
    {
        // The smaller id goes first, so (3,1) and (1,3) become the same Vector2Int (1,3) and the
        // HashSet keeps the link once.
        if(id1 < id2)
        {
            idConnections.Add(new Vector2Int(id1, id2));
        }
        else
        {
            idConnections.Add(new Vector2Int(id2, id1));
        }
    }
}

/// <summary>
/// Dead-end record: the cell of a placed room and the step from it toward an empty neighbour.
/// </summary>
public class RoomConnection
{
    public Vector2Int room;
    public Vector2Int direction;

    public RoomConnection(Vector2Int ro, Vector2Int dir)
    {
        room = ro;
        direction = dir;
    }
}
