/*
 * Selects no environment, the first or the second; None is the zero default.
 */
using UnityEngine;

public enum CombatEnvironmentParameter { None, FirstEnvironment, SecondEnvironment }
