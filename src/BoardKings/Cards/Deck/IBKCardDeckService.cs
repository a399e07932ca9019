/*
 * An IBKCardDeck that is itself initialized with another IBKCardDeck and can be deinitialized.
 */
using BoardKings.Cards.Deck;

namespace BoardKings.Cards.Deck
{
    public interface IBKCardDeckService : IBKCardDeck
    {
        void Initialize(IBKCardDeck cardDeck);
        void Deinitialize();
    }
}
