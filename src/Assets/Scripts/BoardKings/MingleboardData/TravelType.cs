/*
 * Byte-backed travel kinds: Random is zero, Revenge is one and Friend is two.
 */
using System;

namespace BoardKings.Mingleboard.Data
{
	public enum TravelType : byte
	{
		Random = 0,
		Revenge,
		Friend
	}
}
