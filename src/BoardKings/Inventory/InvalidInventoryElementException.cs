/*
 * Exception type for inventory element errors, carrying only a message.
 */
using System;

namespace BoardKings.Inventory
{
	public class InvalidInventoryElementException : Exception
	{
		public InvalidInventoryElementException(string message) : base(message)
		{

		}
	}
}
