/// <summary>
/// Ordered card list; GetFirstUnsolvedCard returns the earliest card not yet solved, or null once
/// every card is solved.
/// </summary>
public class Pile
{
    private Card[] _cards;

    public Card[] Cards { get => _cards; }

    public Pile(Card[] cards)
    {
        _cards = cards;
    }

    public Card GetFirstUnsolvedCard()
    {
        foreach (Card card in _cards)
        {
            if (!card.HasBeenSolved)
            {
                return card;
            }
        }

        return null;
    }
}
