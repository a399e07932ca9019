/*
 * Preset tutorial answer for a normal dice throw, with dice values, a card and a WithGains flag
 * that defaults to true. Skipping it sends a plain throw request.
 */
using BoardKings.Cards;
using BoardKings.Dice.Communication;
using BoardKings.Game.ServerMock.Server;

namespace BoardKings.Tutorial.Server
{
	public class BakedThorwResponse : BaseBakedThrowResponse<ServerResponseDiceThrow>
    {
        public CardData Card;
        public bool WithGains = true;

        public BakedThorwResponse(params byte[] diceResults) : base(diceResults)
        {
        }

        public override void SkipStep(IMockServer targetServer, MockServerPlayerData playerData)
        {
            targetServer.MockThrow(new ServerRequestThrowDice());
        }
    }
}
