/*
 * Exception for a failed game-server call, carrying the numeric error code and the typed response.
 * T must derive from BaseServerResponse.
 */
using System;
using MideRel.ServerComms.GameServerComms;

namespace BoardKings.Game.Communication
{
    public class GameServerCommunicationException<T> : Exception where T : BaseServerResponse
    {
        public int ErrorCode { get; private set; }
        public Response<T> Response { get; private set; }

        public GameServerCommunicationException(string message, int errorCode, Response<T> response)
            : base(message)
        {
            ErrorCode = errorCode;
            Response = response;
        }
    }
}
