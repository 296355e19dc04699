/*
 * Keys for IUnit stored values, passed to GetStoredValue and SetStoredValue.
 */
using UnityEngine;

public enum UnitStoredValueNames
{
    FocusPA,
    FleetingPA,
    PunchA, TearsA, DecimationA, BusterA,
    AbominationPA,
    InfestationPA,
    PersistenceOfTimeA,
}
