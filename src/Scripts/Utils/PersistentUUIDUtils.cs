/*
 * Exposes a static client id: PersistentUUID returns the stored value when it is non-empty, and an
 * empty string otherwise, including when it is null.
 */
using MideRel.Extensions;
using UnityEngine;

namespace MideRel.Utils
{
	public static class PersistentUUIDUtils
	{
        private static string _extractedClientId;

		public static string PersistentUUID
		{
			get
			{
                if (!_extractedClientId.IsNullOrEmpty())
                {
                    return _extractedClientId;
                }
                
                return string.Empty;
			}
		}
	}
}
