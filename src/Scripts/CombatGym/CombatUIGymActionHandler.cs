// What the combat UI gym's fake immediate actions work on: the visualization controller under test, and the mana
// colour a mana slot's image shows.
using UnityEngine;
using UnityEngine.UI;

public class CombatUIGymActionHandler : MonoBehaviour
{
    [Header("References")]
    public CombatVisualizationController CVC;
    [SerializeField] private ManaColorSO[] _manas = new ManaColorSO[0];

    /// <summary>
    /// The mana shown by a slot's image, or null if the slot shows none.
    /// </summary>
    public ManaColorSO GetMana(Image slotImage)
    {
        if (slotImage == null || !slotImage.enabled || slotImage.sprite == null) { return null; }

        foreach (ManaColorSO mana in _manas)
        {
            if (mana.manaSprite == slotImage.sprite || mana.manaUsedSprite == slotImage.sprite) { return mana; }
        }
        return null;
    }
}
