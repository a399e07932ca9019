/*
 * Adds the dice values shared by throw answers. The params are copied into a new list, so a call
 * with no arguments gives an empty list.
 */
using System.Collections.Generic;
using BoardKings.Game.Communication;

namespace BoardKings.Tutorial.Server
{
	public abstract class BaseBakedThrowResponse<T> : BaseBakedResponse<T> where T : BaseServerResponse
    {
        public List<byte> DiceResults { get; set; }

        protected BaseBakedThrowResponse(params byte[] diceResults)
        {
            DiceResults = new List<byte>();
            DiceResults.AddRange(diceResults);
        }
    }
}
