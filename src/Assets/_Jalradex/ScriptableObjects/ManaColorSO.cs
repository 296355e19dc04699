/*
 * Describes one mana color as an editor asset: its pigment, the sprites for mana, cost and health
 * display, a health tint, a sound event, and whether it can generate mana or deal cost damage.
 */
using FMODUnity;
using UnityEngine;

[CreateAssetMenu(
    fileName = "new_ManaColor",
    menuName = "ScriptableObjects/Enums/ManaColor",
    order = 1)]
public class ManaColorSO : ScriptableObject
{
    public PigmentType pigmentType;
    public Sprite manaSprite;
    public Sprite manaUsedSprite;
    public Sprite manaCostSprite;
    public Sprite manaCostSelectedSprite;
    public Sprite healthSprite;
    public Color healthColor;
    public bool canGenerateMana = true;

    public bool dealsCostDamage = true;
    
    [EventRef]
    public string manaSoundEvent = "";

    public bool DealsCostDamage(ManaColorSO otherMana)
    {
        // A null or null-equal other color always counts as dealing cost damage.
        if(otherMana == null || otherMana.Equals(null)) return true;
        // Damage applies only when both colors allow it and they are different assets, so a color
        // never damages itself.
        return dealsCostDamage && otherMana.dealsCostDamage && (this != otherMana);
    }
}
