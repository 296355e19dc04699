/*
 * Collects the cards for one pile and orders them when the pile is built. AddCard sorts each card
 * into a first, middle, last or any section by its pile position, and counts cards per group for
 * DeckInfoSO to balance piles with. BuildPile spreads the any-cards into the smallest sections,
 * shuffles each section and joins them ahead of the End cards. BuildPile empties the section
 * lists, so one builder serves only one pile.
 */
using System.Collections.Generic;
using UnityEngine;

public class PileBuilder
{
    private List<Card> _firstCards = new List<Card>();
    private List<Card> _middleCards = new List<Card>();
    private List<Card> _lastCards = new List<Card>();
    private List<Card> _anyCards = new List<Card>();

    /// <summary>
    /// Card count per group; a group never added reads as 0 through CardGroupAmount.
    /// </summary>
    private Dictionary<CardTypeGroup, int> _cardCounter = new Dictionary<CardTypeGroup, int>();

    public int CardCount { get; private set; }

    public int CardGroupAmount(CardTypeGroup group)
    {
        if (_cardCounter.TryGetValue(group, out int amount))
        {
            return amount;
        }

        return 0;
    }

    public void AddCard(Card card, CardTypeGroup group)
    {
        if (_cardCounter.ContainsKey(group))
        {
            _cardCounter[group]++;
        } else
        {
            _cardCounter.Add(group, 1);
        }

        switch (card.PilePosition)
        {
            case PilePositionType.First:
                _firstCards.Add(card); break;
            case PilePositionType.Middle:
                _middleCards.Add(card); break;
            case PilePositionType.Last:
                _lastCards.Add(card); break;
            // Every other position goes to _anyCards, which BuildPile places later.
            default:
                _anyCards.Add(card); break;
        }

        CardCount++;
    }

    public Pile BuildPile(List<Card> endCards)
    {
        List<Card>[] lists = new List<Card>[] {
            _firstCards,
            _middleCards,
            _lastCards
        };

        int[] count = new int[]
        {
            _firstCards.Count,
            _middleCards.Count,
            _lastCards.Count
        };

        // Each flexible card joins the currently smallest section, with ties broken at random. For
        // example, counts {2,0,1} send it to middle, giving {2,1,1}.
        foreach (Card card in _anyCards)
        {
            int indexToAdd = GetSmallerIndex(count);
            lists[indexToAdd].Add(card);
            count[indexToAdd] += 1;
        }

        List<Card> cards = new List<Card>();

        // Drawing and removing random entries shuffles each section while keeping first, middle
        // and last in that order.
        while (_firstCards.Count > 0)
        {
            int randomIndex = Random.Range(0, _firstCards.Count);
            cards.Add(_firstCards[randomIndex]);
            _firstCards.RemoveAt(randomIndex);
        }

        while (_middleCards.Count > 0)
        {
            int randomIndex = Random.Range(0, _middleCards.Count);
            cards.Add(_middleCards[randomIndex]);
            _middleCards.RemoveAt(randomIndex);
        }

        while (_lastCards.Count > 0)
        {
            int randomIndex = Random.Range(0, _lastCards.Count);
            cards.Add(_lastCards[randomIndex]);
            _lastCards.RemoveAt(randomIndex);
        }

        foreach (Card lastCard in endCards)
        {
            cards.Add(lastCard);
        }

        return new Pile(cards.ToArray());
    }

    /// <summary>
    /// Returns a random index among the minimum entries; for example, {1,0,0} returns 1 or 2.
    /// </summary>
    private int GetSmallerIndex(int[] amountArray)
    {
        List<int> indices = new List<int>();

        int currentAmount = amountArray[0];
        indices.Add(0);

        for (int i = 1; i < amountArray.Length; i++)
        {
            int testAmount = amountArray[i];
            if (testAmount < currentAmount)
            {
                indices.Clear();
                indices.Add(i);
                currentAmount = testAmount;
                continue;
            }
            if (testAmount == currentAmount)
            {
                indices.Add(i);
            }
        }

        int randomID = Random.Range(0, indices.Count);
        return indices[randomID];
    }
}
