/*
 * Editor setup keeps whatever Social.Active currently returns, without activating any other
 * platform.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;



namespace MideRel.SocialGameServices
{
	public class SocialGameServiceEditor : SocialGameServiceAbstract
	{		
		public override void SetupPlatform ()
		{			
			Active = Social.Active;
		}
	}
}
