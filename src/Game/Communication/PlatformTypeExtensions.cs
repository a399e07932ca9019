/*
 * Maps a TargetPlatformType to the server's PlatformType through their shared member names.
 */
using System;
using MideRel.Utils;

namespace BoardKings.Game.Communication
{
	public static class PlatformTypeExtensions
	{
		public static PlatformType ToServerPlatformType(this TargetPlatformType targetPlatformType)
		{
			// Enum.Parse is case-sensitive and throws ArgumentException when the target platform's
			// name has no PlatformType member spelled the same.
			return (PlatformType)Enum.Parse(typeof(PlatformType), targetPlatformType.ToString());
		}
	}
}
