/*
 * Spawn styles: none, basic or whoosh.
 */
using UnityEngine;

public enum SpawnType
{
    None, Basic, Whoosh
}
