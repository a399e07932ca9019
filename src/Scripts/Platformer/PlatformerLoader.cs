/*
 * Supplies the platformer values the generic asset bundle loader reads: asset name, a URL format
 * with two placeholders ending in Platformers/, and the Platformer content type.
 */
using BoardKings.AssetBundles;
using BoardKings.AssetBundles.Loaders;
using BoardKings.DownloadingStats;
using RSG;
using UnityEngine;
using UnityEngine.Networking;

namespace BoardKings.Platformer
{
	public class PlatformerLoader : AssetBundleLoader<PlatformerBundle, PlatformerBundleData, string>
	{
		public const string PLATFORMER_ASSET_NAME = "platformerbundle";
		private const string BUNDLE_ROOT_URL_FORMAT = "{0}/{1}/Platformers/";

		public override string AssetName
		{
			get { return PLATFORMER_ASSET_NAME; }
		}

		public override string UrlFormat
		{
			get { return BUNDLE_ROOT_URL_FORMAT; }
		}

		public override ContentType ContentType
		{
			get
			{
				return ContentType.Platformer;
			}
		}
	}
}
