/*
 * Contract for assets that map a sprite type to an option and return front and back sprites by
 * index.
 */
using UnityEngine;

public abstract class ExtraCharacterCombatSpritesSO : ScriptableObject
{
    public abstract ExtraSpriteOptions GetSpriteOptions(ExtraSpriteType type);
    public abstract int TryGetSpecialSprites(int specialID, out Sprite front, out Sprite back);
}
