/*
 * Five draggable layout slot kinds; YellowSlot is zero and the default.
 */
using UnityEngine;

public enum DraggableCombatLayoutType { YellowSlot, MainSlot, CostSlot, CharacterSlot, EmptyCharacterSlot }
