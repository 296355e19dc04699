/*
 * Lists, in order, the card types one authored pile is built from.
 */
using UnityEngine;

[System.Serializable]
public class ManualPileData
{
    public CardType[] _cardsInPile;
}
