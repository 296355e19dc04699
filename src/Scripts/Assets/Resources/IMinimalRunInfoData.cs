/*
 * Run-level query that returns the ZoneType of the next zone.
 */
using UnityEngine;
using Yarn.Unity;

public interface IMinimalRunInfoData
{
    ZoneType GetNextZoneType();
}
