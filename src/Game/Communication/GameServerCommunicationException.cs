/*
 * Exception for game server communication failures, with a settable integer ErrorCode beside the
 * usual message and inner exception.
 */
using System;

namespace BoardKings.Game.Communication
{
	public class GameServerCommunicationException : Exception
	{
		public int ErrorCode { get; set; }

		public GameServerCommunicationException()
		{
		}

		public GameServerCommunicationException(string messge) :
				base(messge)
		{
		}

		public GameServerCommunicationException(string message, Exception innerException) :
				base(message, innerException)
		{
		}
	}
}
