/*
 * Grades bundles in four steps from Easy to Boss, numbered 0 to 3.
 */
using UnityEngine;

public enum BundleDifficulty { Easy, Medium, Hard, Boss, }
