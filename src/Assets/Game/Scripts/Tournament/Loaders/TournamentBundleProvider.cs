/*
 * Provides tournament bundle assets through the base AssetBundleProvider, choosing for each asset
 * id between a local development copy and the remote bundle. Initialize records the active
 * tournament and then runs the base setup; that tournament's id is the only one GetRemoteData
 * answers for. Local data always comes from the tournament asset bundle settings configuration,
 * which is fetched from the ConfigurationManager on first use and then cached. PostConstruct sets
 * up logging and ties the loader's Reset to context destruction.
 */
using MideRel.Extensions;
using BoardKings.AssetBundles.Loaders;
using BoardKings.Scriptables;
using strange.extensions.injector.api;
using BoardKings.Tournament.Data;
using System;
using RSG;
using MideRel.Extensions;

namespace BoardKings.Tournament.Loader
{
	public class TournamentBundleProvider : AssetBundleProvider<ScriptableTournamentBundle, TournamentBundleData, string, TournamentBundleLoader>, ITournamentBundleProvider
	{
		private const string LOGGER_PREFIX = "Tournament";
		private const string TOURNAMENT_PATH_FORMAT = "Tournaments/{0}/TournamentBundleConfig";
		private const string TOURNAMENT_LOCAL_ID_ERROR = "Could not find local tournament id {0}";
		private const string TOURNAMENT_REMOTE_ID_ERROR = "Could not find remote tournament id {0}";

		private TournamentAssetBundleSettingsConfiguration _mTournamentAssetBundleConfiguration;

		public TournamentBundleProvider()
		{
		}

		public TournamentBundleData ActiveTournament { get; private set; }

		public bool UseLocalTournamentsForDevelopment
		{
			get
			{
				return UseLocalBundlesForDevelopment;
			}
		}

		protected override bool UseLocalBundlesForDevelopment
		{
			get
			{
				if (_assetBundleConfiguration == null)
				{
					return false;
				}

				return _assetBundleConfiguration.UseLocalTournamentsForDevelopment;
			}
		}

		protected override string LocalPathFormat
		{
			get
			{
				return TOURNAMENT_PATH_FORMAT;
			}
		}

		protected override string LocalErrorFormat
		{
			get
			{
				return TOURNAMENT_LOCAL_ID_ERROR;
			}
		}

		protected override string RemoteErrorFormat
		{
			get
			{
				return TOURNAMENT_REMOTE_ID_ERROR;
			}
		}

		private TournamentAssetBundleSettingsConfiguration _tournamentAssetBundleConfiguration
		{
			get
			{
				if (_mTournamentAssetBundleConfiguration == null)
				{
					_mTournamentAssetBundleConfiguration = ConfigurationManager.GetConfiguration<TournamentAssetBundleSettingsConfiguration>();
				}

				return _mTournamentAssetBundleConfiguration;
			}
		}

		[PostConstruct]
		public void PostConstruct()
		{
			_logger = BKLoggingService.GetLogger(LOGGER_PREFIX);
			ContextBeingDestroyedSignal.AddOnce(_loader.Reset);
		}

		public void Initialize(TournamentBundleData activeTournament)
		{
			// A null argument keeps the previously recorded active tournament rather than clearing
			// it.
			if (activeTournament != null)
			{
				ActiveTournament = activeTournament;
			}

			InitializeInternal();
		}

		protected override bool ShouldUseLocalAsset(string assetId)
		{
			TournamentBundleData remoteData = GetRemoteData(assetId);
			TournamentBundleData localData = GeLocalData(assetId);

			// Local data wins when there is no remote data and the local entry has an id.
			// Otherwise it wins only if it has an id and its Version is at least the remote
			// AssetBundleVersion. For example, local 3 against remote 2 uses local, and local 3
			// against remote 4 uses remote.
			bool shouldUseLocal = remoteData == null && localData != null && localData.Id.IsNullOrEmpty() == false;

			if (shouldUseLocal == false)
			{
				shouldUseLocal = localData != null && (localData.Id.IsNullOrEmpty() == false && localData.Version >= remoteData.AssetBundleVersion);
			}

			return shouldUseLocal;
		}

		protected override TournamentBundleData GetRemoteData(string assetId)
		{
			// Any id other than the active tournament's gets null, which ShouldUseLocalAsset
			// treats as having no remote data.
			bool isActive = ActiveTournament != null && ActiveTournament.Id == assetId;
			return isActive ? ActiveTournament : null;
		}

		protected override TournamentBundleData GeLocalData(string assetId)
		{
			// The asset id is ignored: the configuration's single ActiveBundleData is returned for
			// every id.
			return _tournamentAssetBundleConfiguration.ActiveBundleData;
		}
	}
}
