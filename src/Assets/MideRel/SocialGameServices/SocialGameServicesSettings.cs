/*
 * Resolves game-level keys to per-platform ids from a nested map, keyed first by game key and then
 * by deployment platform, that is loaded as configuration.
 */
using System.Collections.Generic;
using MideRel.Configuration.Interfaces;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.Utils;

namespace MideRel.SocialGameServices
{
	public class SocialGameServicesSettings : IConfigurable
	{
		public const string APPID_KEY = "appId";

        public Dictionary<string, Dictionary<TargetPlatformType, string>> _socialGameServicesSettings { get; set; }

        /// <summary>
        /// Logs an error and returns null when the map is empty, when the key is absent, or when
        /// the key has no id for the current platform. A null gameKey makes the dictionary lookup
        /// throw.
        /// </summary>
        public virtual string GetPlatformKey(string gameKey)
		{
			if (_socialGameServicesSettings.IsNullOrEmpty())
			{
				JellyLogger.Log("SocialGameServicesSettings: No Settings Defined", LogLevelType.Error);
				return null;
			}

			if (!_socialGameServicesSettings.ContainsKey(gameKey))
			{
				JellyLogger.Log("SocialGameServicesSettings: No ID Defined for key: " + gameKey, LogLevelType.Error);
				return null;
			}

			if (!_socialGameServicesSettings[gameKey].ContainsKey(TargetPlatformHelper.CurrentDeploymentPlatform))
			{
				JellyLogger.Log("SocialGameServicesSettings: No ID Defined @" + TargetPlatformHelper.CurrentDeploymentPlatform + " for key: " + gameKey, LogLevelType.Error);
				return null;
			}

			return _socialGameServicesSettings[gameKey][TargetPlatformHelper.CurrentDeploymentPlatform];		
		}

		/// <summary>
		/// Looks up the reserved "appId" entry the same way.
		/// </summary>
		public string GetAppId()
		{
			return GetPlatformKey(APPID_KEY);
		}
	}
}
