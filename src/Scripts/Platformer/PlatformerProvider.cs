/*
 * Resolves platformer bundle ids to loaded bundles through the shared asset bundle provider. It
 * feeds that provider the platformer entries of the remote and local manifests, plus path and
 * error formats. Initialize caches the remote list and must run before lookups, since remote data
 * is read from that cached array.
 */
using System;
using System.Linq;
using BoardKings.AssetBundles;
using BoardKings.AssetBundles.Loaders;
using UnityEngine;
using UnityEngine.Networking;
using RSG;

namespace BoardKings.Platformer
{
	public class PlatformerProvider : AssetBundleProvider<PlatformerBundle, PlatformerBundleData, string, PlatformerLoader>,
		IPlatformerProvider, IAssetGetter<PlatformerBundle, string>
	{
		private const string LOGGER_PREFIX = "Platformers";
		private const string PLATFORMER_PATH_FORMAT = "Platformers/{0}/PlatformerBundle";
		private const string PLATFORMER_ERROR_FORMAT = "Could not find platformer id {0}";

		protected PlatformerBundleData[] _platformers;

		protected override bool UseLocalBundlesForDevelopment
		{
			get
			{
				// A configuration flag decides whether local bundles are used for development.
				return _assetBundleConfiguration.UseLocalPlatformersForDevelopment;
			}
		}

		protected override string LocalPathFormat
		{
			get { return PLATFORMER_PATH_FORMAT; }
		}

		protected override string LocalErrorFormat
		{
			get { return PLATFORMER_ERROR_FORMAT; }
		}

		protected override string RemoteErrorFormat
		{
			get { return PLATFORMER_ERROR_FORMAT; }
		}

		[PostConstruct]
		public void PostConstruct()
		{
			_logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
			// Resets the loader once, when the context is destroyed.
			ContextBeingDestroyedSignal.AddOnce(_loader.Reset);
		}

		public void Initialize()
		{
			_platformers = AssetBundleService.RemoteManifest.PlatformerBundles;

			// A missing list becomes empty, so lookups find nothing instead of failing.
			if (_platformers == null)
			{
				_platformers = new PlatformerBundleData[0];
			}

			InitializeInternal();
		}

		protected override IPromise<PlatformerBundle> GetAssetBundleInternalRemotePromise(string assetId)
		{
			PlatformerBundleData assetData = GetRemoteData(assetId);

			// Unknown ids still go to the loader, as version 0 data carrying only the id.
			if (assetData == null)
			{
				return _loader.GetAssetBundlePromise(new PlatformerBundleData { Id = assetId, Version = 0 });
			}
			else
			{
				return _loader.GetAssetBundlePromise(assetData);
			}
		}

		/// <summary>
		/// First entry with a matching id, or null if there is none.
		/// </summary>
		protected override PlatformerBundleData GetRemoteData(string assetId)
		{
			return _platformers.FirstOrDefault(asset => asset.Id == assetId);
		}

		/// <summary>
		/// Same id lookup, run against the local manifest.
		/// </summary>
		protected override PlatformerBundleData GeLocalData(string assetId)
		{
			return AssetBundleService.LocalManifest.PlatformerBundles.FirstOrDefault(map => map.Id == assetId);
		}
	}
}
