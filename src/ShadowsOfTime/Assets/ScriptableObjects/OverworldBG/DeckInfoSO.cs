/*
 * Builds an overworld deck's card list and splits the generated cards into piles. GetCardsInfo
 * rolls each card type's random amount and appends one closing card at the End position.
 * GeneratePiles spreads the non-End cards across pile builders, balancing first by card group and
 * then by pile size. Every built pile then receives the same list of End cards at its bottom.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "DeckInfo_ZXX", menuName = "ScriptableObjects/OverworldBG/Deck Info", order = 1)]
public class DeckInfoSO : ScriptableObject
{
    [Header("Card Data")]
    [SerializeField] private CardTypeInfo[] _possibleCards;

    [Header("Pile Data")]
    [SerializeField] private int _pileNumber = 3;

    /// <summary>
    /// Card type of the closing card that GetCardsInfo appends.
    /// </summary>
    [ReadOnlyAttribute, SerializeField]
    private CardType _lastCard = CardType.Boss;

    public List<CardInfo> GetCardsInfo()
    {
        List<CardInfo> cardsInClassInfo = new List<CardInfo>();

        foreach (CardTypeInfo cardTypeInfo in _possibleCards)
        {
            int amount = cardTypeInfo.GetRandomAmount;
            for (int i = 0; i < amount; i++)
            {
                cardsInClassInfo.Add(cardTypeInfo.CardInfo);
            }
        }

        // One closing card is always added after the random ones, marked End so that GeneratePiles
        // keeps it out of balancing.
        CardInfo lastClearCardInfo = new CardInfo();
        lastClearCardInfo.cardType = _lastCard;
        lastClearCardInfo.pilePosition = PilePositionType.End;

        cardsInClassInfo.Add(lastClearCardInfo);

        return cardsInClassInfo;
    }

    public Pile[] GeneratePiles(Card[] cards)
    {
        int pileNumber = _pileNumber;

        // Pile counts out of range fall back to a single pile. For example, 3 piles with only 3
        // cards also gives one pile, because the count must be below the card total.
        if (pileNumber <= 0 || pileNumber >= cards.Length)
        {
            pileNumber = 1;
        }

        Pile[] piles = new Pile[pileNumber];
        PileBuilder[] builders = new PileBuilder[pileNumber];

        for (int i = 0; i < pileNumber; i++)
        {
            builders[i] = new PileBuilder();
        }

        List<Card> allEndCards = new List<Card>();

        foreach (Card card in cards)
        {
            if (card.PilePosition == PilePositionType.End)
            {
                allEndCards.Add(card);
                continue;
            }

            CardTypeGroup group = Tools.Utils.GetCardTypeGroup(card.CardType);

            int builderID = GetBetterBuilderPile(card, group, builders);
            builders[builderID].AddCard(card, group);
        }

        for (int i = 0; i < piles.Length; i++)
        {
            // The same allEndCards list goes to every builder, so each End card object appears in
            // every pile.
            piles[i] = builders[i].BuildPile(allEndCards);
        }

        return piles;
    }

    /// <summary>
    /// Picks the builder with the fewest cards of this group. Ties go to builders with the fewest
    /// cards overall, and a random one among those wins. Example: group counts {1,0,0} with card
    /// counts {2,3,1} return builder 2.
    /// </summary>
    private int GetBetterBuilderPile(Card card, CardTypeGroup group, PileBuilder[] builders)
    {
        int[] groupSum = new int[builders.Length];
        for (int i = 0; i < groupSum.Length; i++)
        {
            groupSum[i] = builders[i].CardGroupAmount(group);
        }

        List<int> indices = new List<int>();

        int currentGroupSum = groupSum[0];
        indices.Add(0);

        for (int i = 1; i < groupSum.Length; i++)
        {
            int testSum = groupSum[i];
            if (testSum < currentGroupSum)
            {
                indices.Clear();
                indices.Add(i);
                currentGroupSum = testSum;
                continue;
            }

            if (testSum == currentGroupSum)
            {
                if (builders[i].CardCount < builders[indices[0]].CardCount)
                {
                    indices.Clear();
                    indices.Add(i);
                    currentGroupSum = testSum;
                    continue;
                }

                if (builders[i].CardCount == builders[indices[0]].CardCount)
                {
                    indices.Add(i);
                }
            }
        }

        int randomID = Random.Range(0, indices.Count);
        return indices[randomID];
    }
}
