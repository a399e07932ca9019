/*
 * Exception tagged with a server response status type. It also exposes a shared user-facing
 * message constant for service-offline cases.
 */
using System;

namespace BoardKings.Game.Communication
{
    public class RemoteServiceResponseException : Exception
    {
        public const string SERVICE_OFFLINE_MESSAGE = "Oops...\nThere was a small glitch,\nbut we're on it.";

        public ServerResponseStatusType ResponseStatusType;

        /// <summary>
        /// This constructor leaves ResponseStatusType at its enum default and the message at the
        /// base default.
        /// </summary>
        public RemoteServiceResponseException() { }

        public RemoteServiceResponseException(string message, ServerResponseStatusType responseStatusType) : base(message)
        {
            ResponseStatusType = responseStatusType;
        }

        public RemoteServiceResponseException(string message, Exception inner, ServerResponseStatusType responseStatusType) : base(message, inner)
        {
            ResponseStatusType = responseStatusType;
        }
    }
}
