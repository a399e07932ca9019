using System;
using UnityEngine;

namespace MideRel
{
	/// <summary>
	/// The device's unique identifier: made once and kept in the player prefs.
	/// </summary>
	public static class JellyUniqueIdentifierUtil
	{
		private const string UNIQUE_IDENTIFIER_KEY = "UniqueDeviceIdentifier";

		public static string GetUniqueIdentifier()
		{
			string identifier = PlayerPrefs.GetString(UNIQUE_IDENTIFIER_KEY, string.Empty);
			if (string.IsNullOrEmpty(identifier))
			{
				identifier = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(UNIQUE_IDENTIFIER_KEY, identifier);
				PlayerPrefs.Save();
			}
			return identifier;
		}
	}
}
