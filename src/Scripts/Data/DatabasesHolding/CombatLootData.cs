/*
 * Holds a name and sprite for a loot entry, copied at construction from a dead character, an enemy
 * or a wearable item. For a dead character, the name comes from the dead-character record, while
 * the sprite comes from its character asset.
 */
using UnityEngine;

public class CombatLootData
{
    public Sprite lootSprite;
    public string lootName;

    public CombatLootData(DeadCharacterData character)
    {
        lootSprite = character.character.characterSprite;
        lootName = character.characterName;
    }

    public CombatLootData(EnemySO enemy)
    {
        lootSprite = enemy.enemySprite;
        lootName = enemy.enemyName;
    }

    public CombatLootData(BaseWearableSO item)
    {
        lootSprite = item.wearableImage;
        lootName = item.wearableName;
    }
}
