/*
 * Configures the generic asset bundle loader for tournament bundles. It supplies the asset name
 * inside the bundle, the root URL format and the Tournament content type, and it does nothing
 * extra once an asset has loaded.
 */
using BoardKings.AssetBundles.Loaders;
using BoardKings.DownloadingStats;
using BoardKings.Scriptables;
using MideRel.DownloadableContent.Data;
using BoardKings.Tournament.Data;
using System;

namespace BoardKings.Tournament.Loader
{
	public class TournamentBundleLoader : AssetBundleLoader<ScriptableTournamentBundle, TournamentBundleData, string>
	{
		public const string TOURNAMENT_ASSET_NAME = "tournamentbundleconfig";

		private const string BUNDLE_ROOT_URL_FORMAT = "{0}/{1}/Tournaments/";

		public TournamentBundleLoader()
		{
		}

		public override string AssetName
		{
			get
			{
                return TOURNAMENT_ASSET_NAME;
			}
		}

		public override string UrlFormat
		{
			get
			{
                return BUNDLE_ROOT_URL_FORMAT;
			}
		}

		public override ContentType ContentType
		{
			get
			{
				return ContentType.Tournament;
			}
		}

        protected override void HandleBundleAssetLoadedInternal(ScriptableTournamentBundle bundleAsset)
		{
		}

        protected override BundleDownloadParams CreateBundleDownloadParams(TournamentBundleData bundleAssetData)
		{
            // Copies AssetBundleVersion into Version before the base class builds the download
            // parameters, so the base class sees the bundle version in Version.
            bundleAssetData.Version = bundleAssetData.AssetBundleVersion;

            return base.CreateBundleDownloadParams(bundleAssetData);
        }
	}
}
