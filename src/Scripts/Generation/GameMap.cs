/*
 * Describes a rectangular grid area by its center and half-extents, and moves positions by one
 * random step inside it. The order of directions is shared with RoomGenInfo, whose exit slots and
 * room-type bits are indexed by it.
 */
using UnityEngine;

public class GameMap {
    public static readonly Vector2Int[] directions = {
        new Vector2Int(-1, 0),
        new Vector2Int(1, 0),
        new Vector2Int(0, -1),
        new Vector2Int(0, 1),
    };

    Vector2Int _center;
    Vector2Int _halfBoundaries;

    public GameMap(Vector2Int center, Vector2Int halfBoundaries) {
        _center = center;
        _halfBoundaries = halfBoundaries;
    }

    /// <summary>
    /// Bounds are inclusive: center (0,0) with half size (2,1) allows x from -2 to 2 and y from -1
    /// to 1.
    /// </summary>
    bool InBoundaries(Vector2Int position) {
        if (position.x < (_center.x - _halfBoundaries.x) || position.x > (_center.x + _halfBoundaries.x))
            return false;
        if (position.y < (_center.y - _halfBoundaries.y) || position.y > (_center.y + _halfBoundaries.y))
            return false;

        return true;
    }

    /// <summary>
    /// Picks one of the four directions. A step that would leave the bounds returns the same
    /// position rather than trying another direction.
    /// </summary>
    public Vector2Int WalkRandom(Vector2Int currentPosition) {
        int dirIndex = Random.Range(0, directions.Length);
        Vector2Int target = currentPosition + directions[dirIndex];

        if (!InBoundaries(target))
            return currentPosition;

        return target;
    }

    /// <param name="direction">Direction to search</param>
    /// <returns>Index of the direction in the array. -1 if there's no such direction in the array.</returns>
    public static int GetDirectionIndex(Vector2Int direction) {
        // Only exact matches count, so a diagonal or (0,0) returns -1.
        for(int i = 0; i < directions.Length; i++) {
            if (directions[i] == direction)
                return i;
        }

        return -1;
    }
}
