/*
 * Turns on Play Games debug logging and activates it before copying Social.Active, so Active holds
 * the Play Games platform.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;


using GooglePlayGames;

namespace MideRel.SocialGameServices
{
	public class SocialGameServiceAndroid : SocialGameServiceAbstract
	{
		public override void SetupPlatform ()
		{
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesPlatform.Activate ();
			Active = Social.Active;
		}
	}
}
