/*
 * Eight ambience codes; Z1R is zero and the default.
 */
using UnityEngine;

public enum AmbienceType { Z1R, Z2R, Z3R, Secret, Z1T, Z2T, Z3T, Void }
