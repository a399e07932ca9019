using BoardKings.Cards.Deck;
using Injection;

namespace BoardKings.Cards.Deck
{
    public interface IBKCardDeckService : IBKCardDeck
    {
        void Initialize(IBKCardDeck cardDeck);
        void Deinitialize();
    }
}
