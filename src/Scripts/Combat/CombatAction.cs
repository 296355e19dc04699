/*
 * Four combat action kinds; None is zero, so an unset field defaults to None.
 */
using UnityEngine;

public enum CombatActionType { None, UI, Sub, Root }
