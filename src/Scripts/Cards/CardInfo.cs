/*
 * A serializable pair of a card's type and its pile position, so Unity can store it as a field.
 */
using System;
using UnityEngine;

[Serializable]
public struct CardInfo
{
    public CardType cardType;
    public PilePositionType pilePosition;
}
