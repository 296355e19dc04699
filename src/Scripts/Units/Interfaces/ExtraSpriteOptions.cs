/*
 * Three options: UseDefault, which is the zero default, UseSpecial or DoNothing.
 */
using UnityEngine;

public enum ExtraSpriteOptions { UseDefault, UseSpecial, DoNothing }
