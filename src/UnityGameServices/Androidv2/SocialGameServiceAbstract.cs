/*
 * Base for platform setup; SetupPlatform fills Active before use.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace MideRel.SocialGameServices
{
	public abstract class SocialGameServiceAbstract 
	{
		public ISocialPlatform Active;
		
		public abstract void SetupPlatform();
	}
}
