/*
 * Three experience levels from Basic to Advanced; Basic is the default.
 */
using UnityEngine;

public enum Experience { Basic, Normal, Advanced, }
