/*
 * Glossary entry kinds; None is the zero default, followed by three real kinds.
 */
using UnityEngine;

public enum GlossaryType { None, Passive, StatusField, Keyword }
