/*
 * Heal kinds: None, a plain Heal, or Linked; None is zero.
 */
using UnityEngine;

public enum HealType { None, Heal, Linked }
