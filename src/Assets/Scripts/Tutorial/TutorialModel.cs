/*
 * Keeps the tutorial's saved progress and the fake players the tutorial shows. On construction it
 * loads the saved state and registers the baked players by ID. InitializeTutorialState then ties
 * that state to the current player and replaces any state saved for another player. Finishing
 * marks and saves the state once, then dispatches any stored login rewards, but only for players
 * logged in to Facebook.
 */
using System.Collections.Generic;
using BoardKings.Economy;
using BoardKings.External.Facebook;
using BoardKings.Game.Signals;
using BoardKings.Logs;
using BoardKings.Player;
using MideRel.Extensions;
using MideRel.Logs;
using MideRel.SaveManger;

namespace BoardKings.Tutorial
{
	public class TutorialModel : ITutorialModel
	{
		private const string PLAYER_PREFS_TUTORIAL_DATA = "tutorial_data";
		private const string UNABLE_FIND_TUTORIAL_PLAYER_FORMAT = "Unable to find player of ID {0}";

		private readonly Dictionary<string, MinglePlayer> _registeredTutorialPlayers = new Dictionary<string, MinglePlayer>();

		private static readonly MinglePlayer DefaultTutorialPlayer = new MinglePlayer
		{
			Name = "Tutorial Player",
			Score = 20,
			Resources = BKResource.Zero
		};

		[Inject]
		public IPlayerModel PlayerModel { get; private set; }

		[Inject]
		public IBKFacebookService BkFacebookService { get; private set; }

		[Inject]
		public DisplayLoginRewardsSignal DisplayLoginRewardsSignal { get; private set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		public TutorialPersistentData TutorialState { get; private set; }

		public bool IsUnconvertedTutorialPlayer
		{
			// True once the tutorial is finished while the player is not logged in to Facebook;
			// ApplyTutorialFinishedState skips login rewards for such players.
			get { return TutorialState != null && TutorialState.IsTutorialFinished && !BkFacebookService.IsLoggedIn; }
		}

		public bool IsTutorialInProgress
		{
			get { return PlayerModel.IsOnTutorial && TutorialState != null && !TutorialState.IsTutorialFinished; }
		}


		[PostConstruct]
		public void Initialize()
		{
			LoadTutorialState();
			RegisterTutorialPlayers();
		}


		private void RegisterTutorialPlayers()
		{
			foreach (var player in TutorialConsts.TutorialBakedPlayers)
			{
				_registeredTutorialPlayers[player.PublicPlayerId] = player;
			}
		}


		public void InitializeTutorialState()
		{
			// Saved state that belongs to another player ID is discarded in favour of a fresh one.
			bool tutorialStateOutdated = TutorialState == null || TutorialState.PlayerId != PlayerModel.PublicPlayerId;
			if (tutorialStateOutdated)
			{
				TutorialState = new TutorialPersistentData();
			}

			// Whenever the stored ID is empty or differs, it takes the current player's ID and is
			// persisted; a state that already matches is not saved again.
			bool tutorialPlayerIdNotInitialized = TutorialState.PlayerId.IsNullOrEmpty() || TutorialState.PlayerId != PlayerModel.PublicPlayerId;
			if (tutorialPlayerIdNotInitialized)
			{
				TutorialState.PlayerId = PlayerModel.PublicPlayerId;
				SaveTutorialState();
			}
		}


		public void ApplyTutorialFinishedState()
		{
			if (TutorialState == null || TutorialState.IsTutorialFinished)
				return;

			// The flag is set before the check below because IsUnconvertedTutorialPlayer reads it;
			// the early return above means rewards go out at most once per saved state.
			TutorialState.IsTutorialFinished = true;
			SaveTutorialState();

			if (!IsUnconvertedTutorialPlayer)
			{
				if (TutorialState.LoginRewards != null)
				{
					DisplayLoginRewardsSignal.Dispatch((BKResource)TutorialState.LoginRewards);
				}
			}
		}


		public void SaveTutorialState()
		{
			JellySaveManager.SaveObject(PLAYER_PREFS_TUTORIAL_DATA, TutorialState, false);
		}


		public void ClearUnconvertedTutorialState()
		{
			// Afterwards both IsTutorialInProgress and IsUnconvertedTutorialPlayer read false
			// until InitializeTutorialState creates new state.
			TutorialState = null;
			JellySaveManager.DeleteKey(PLAYER_PREFS_TUTORIAL_DATA, false);
		}


		public void ApplyRandomTutorialPlayers(List<BasePlayer> tutorialPlayers)
		{
			int playerIndex = 0;

			foreach (var publicPlayerIdKVPair in _registeredTutorialPlayers)
			{
				MinglePlayer tutorialPlayer = publicPlayerIdKVPair.Value;
				BasePlayer visitorPlayer = tutorialPlayers[playerIndex];

				tutorialPlayer.Name = visitorPlayer.Name;
				tutorialPlayer.ImageId = visitorPlayer.ImageId;

				// The list must not be empty; the index wraps, so with 2 visitors and 5 registered
				// players the visitors are used in turn as 0, 1, 0, 1, 0.
				playerIndex = (playerIndex + 1) % tutorialPlayers.Count;
			}
		}
		
		public MinglePlayer GetTutorialPlayer(string publicPlayerId)
		{
			MinglePlayer tutorialPlayer;
			if (_registeredTutorialPlayers.TryGetValue(publicPlayerId, out tutorialPlayer))
			{
				return tutorialPlayer;
			}

			BKLoggingService.Log(string.Format(UNABLE_FIND_TUTORIAL_PLAYER_FORMAT, publicPlayerId), LogLevelType.Warn);
			// An unknown ID logs a warning and returns the shared default player instead of null.
			return DefaultTutorialPlayer;
		}


		private void LoadTutorialState()
		{
			TutorialState = JellySaveManager.Load<TutorialPersistentData>(PLAYER_PREFS_TUTORIAL_DATA);
		}


		public int GenerateRandomAvatarNonSelected()
		{
			List<int> avatarIds = new List<int>(TutorialState.AvailableAvatarIds);
			// Removes the selected ID from a copy, so available {1,2,3} with 2 selected picks from
			// {1,3}; SelectedAvatar must have a value here.
			avatarIds.Remove(TutorialState.SelectedAvatar.Value);
			return avatarIds.GetRandom();
		}
	}
}
