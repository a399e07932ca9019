/*
 * Fills and drives the train panel. When a SelectAttackTargetSignal arrives, SetupPanel sorts the
 * revenge and friend players and copies the newer friend scores onto matching revenge players. It
 * then takes one suggested friend out of the list and pushes all results into the view. A player
 * button click plays a sound, sends a go-to-board request for the chosen travel type and hides the
 * panel. _autoShowUI both gates SetupPanel and tracks whether ShowTrainUI is subscribed to
 * ShowTrainUISignal. _revengeList keeps the unsorted revenge order so that a click can report the
 * player's index in it.
 */
using BoardKings.External.Facebook;
using BoardKings.GUI.Leaderboard;
using BoardKings.GUI.TrainPanel.PlayerList;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard.Data;
using BoardKings.Mingleboard.Signals;
using BoardKings.Player.Profile;
using BoardKings.TrainSystem.Signals;
using BoardKings.Audio.SFX;
using BoardKings.Game.DisplayManager;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using System;
using System.Collections.Generic;
using System.Linq;
using BoardKings.Player;

namespace BoardKings.GUI.TrainPanel
{
	public class TrainUIPanelMediator : Mediator, ITrainPanelDisplayer
	{
		[Inject]
		public ILeaderboardModel LeaderboardModel { get; private set; }

		[Inject]
		public IDisplayManager DisplayManager { get; private set; }

		[Inject]
		public IProfilePictureProvider ProfilePictureProvider { get; private set; }

		[Inject]
		public IBKFacebookService BKFacebookService { get; private set; }

		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; private set; }

		[Inject]
		public SelectAttackTargetSignal SelectAttackTargetSignal { get; set; }

		[Inject]
		public ShowTrainUISignal ShowTrainUISignal { get; set; }

		[Inject]
		public TrainUIPanelView MediatedTrainUIPanelView { get; set; }

		[Inject]
		public TrainUIPlayerButtonClickedSignal TrainUIPlayerButtonClickedSignal { get; set; }

		[Inject]
		public RequestGoToBoardSignal RequestGoToBoardSignal { get; set; }

		[Inject]
		public ISFXManager SFXManager { get; set; }

		private List<BasePlayer> _revengeList;
		private List<BasePlayer> _friendsList;
		private BasePlayer _randomPlayer;
		/// <summary>
		/// False before OnRegister and after OnRemove. While it is false, SetupPanel ignores
		/// incoming targets and ShowTrainUI is not subscribed.
		/// </summary>
		private bool _autoShowUI = false;

		[PostConstruct]
		public void Initialize()
		{
			MediatedTrainUIPanelView.Initialize(ProfilePictureProvider, BKFacebookService, TrainUIPlayerButtonClickedSignal);
			// Registered under ITrainPanelDisplayer so the display manager can reach this mediator
			// through that interface.
			DisplayManager.RegisterDisplayer<ITrainPanelDisplayer>(this);
			MediatedTrainUIPanelView.ToggleFriendRevenge += OnToggleFriendRevenge;
		}

		public override void OnRegister()
		{
			base.OnRegister();
			this.SelectAttackTargetSignal.AddListener(SetupPanel);
			this.TrainUIPlayerButtonClickedSignal.AddListener(OnBasePlayerButtonClicked);
			this.ShowTrainUISignal.AddListener(ShowTrainUI);
			// The listener above is added unconditionally, so the flag is set afterwards to match.
			// A later ChangeAutoShowState(true) then returns early instead of subscribing a second
			// time.
			_autoShowUI = true;
		}

		public override void OnRemove()
		{
			MediatedTrainUIPanelView.ToggleFriendRevenge -= OnToggleFriendRevenge;
			this.SelectAttackTargetSignal.RemoveListener(SetupPanel);
			this.TrainUIPlayerButtonClickedSignal.RemoveListener(OnBasePlayerButtonClicked);
			this.ShowTrainUISignal.RemoveListener(ShowTrainUI);
			_autoShowUI = false;
			base.OnRemove();
		}

		public void OnToggleFriendRevenge()
		{
			SFXManager.Play("TrainUIclick", false);
		}

		public void ChangeAutoShowState(bool autoShow)
		{
			// Returns early when the state already matches, so a listener is never added or
			// removed twice.
			if (_autoShowUI == autoShow)
			{
				return;
			}

			if (autoShow)
			{
				this.ShowTrainUISignal.AddListener(ShowTrainUI);
			}
			else
			{
				this.ShowTrainUISignal.RemoveListener(ShowTrainUI);
			}

			_autoShowUI = autoShow;
		}

		/// <summary>
		/// Returns null rather than an empty list when the model has no friends, and callers check
		/// for this with IsNullOrEmpty. The result is a new list, so the removals made in
		/// SetupPanel do not touch the model's collection.
		/// </summary>
		private List<BasePlayer> CloneSortedFriendList()
		{
			var friendsEnumerable = LeaderboardModel.GetFriendsCollection(false);
			if (friendsEnumerable.IsNullOrEmpty())
			{
				return null;
			}

			List<BasePlayer> friendsSortedList = new List<BasePlayer>(friendsEnumerable);
			List<BasePlayer> suggested = GetSortedPlayersList(friendsSortedList);
			return suggested;
		}

		private void SetupPanel(TravelToRemoteBoardData travelToRemoteBoardData)
		{
			if (!_autoShowUI)
			{
				return;
			}

			// The proxy must exist before the view setters below run, because each of them works
			// through it.
			MediatedTrainUIPanelView.InitializeProxy();

			_randomPlayer = travelToRemoteBoardData.RandomTarget;
			// The raw list is kept for OnBasePlayerButtonClicked, which sends indices in this
			// order. The sorted copy holds the same player objects, so the score sync below
			// changes both.
			_revengeList = travelToRemoteBoardData.RevengeList;
			List<BasePlayer> friendsSortedList = CloneSortedFriendList();
			List<BasePlayer> revengeSortedList = GetSortedPlayersList(_revengeList);
			// Sorting runs before the sync, so the revenge order follows the scores that came with
			// the travel data.
			SyncRevengeListFromFriendScores(revengeSortedList, friendsSortedList);

			//Remove same random player from friends
			if (!friendsSortedList.IsNullOrEmpty())
			{
				// Remove drops only the first entry equal to the random target. This keeps that
				// player from showing in both places.
				friendsSortedList.Remove(_randomPlayer);
			}

			BasePlayer suggestedPlayer = null;
			if (!friendsSortedList.IsNullOrEmpty())
			{
				// The suggested friend is popped out of the list so it does not appear again in
				// the friends list.
				suggestedPlayer = PopSuggestedPlayer(friendsSortedList);
			}

			// suggestedPlayer is null when no friends remain after removing the random target.
			MediatedTrainUIPanelView.SetRandomFriend(suggestedPlayer, BKFacebookService.IsLoggedIn);
			MediatedTrainUIPanelView.SetRandomPlayer(_randomPlayer);

			MediatedTrainUIPanelView.PopulateFriendsList(friendsSortedList);
			MediatedTrainUIPanelView.PopulateRevengeList(revengeSortedList);

			MediatedTrainUIPanelView.SetFriendsPanel(BKFacebookService.IsLoggedIn);
		}

		private List<BasePlayer> GetSortedPlayersList(ICollection<BasePlayer> source)
		{
			if (source.IsNullOrEmpty())
			{
				return null;
			}

			// Example: A(bonus, 10), B(no bonus, 50) and C(bonus, 30) sort to C, A, B.
			return source
				.OrderByDescending(player => player.IsBonusReward)//true first(StartUp Bonus)
				.ThenByDescending(player => player.Score)//Score descending
				.ToList();
		}

		//UI
		private void ShowTrainUI()
		{
			SFXManager.Play("TrainUIOpen", false);
			MediatedTrainUIPanelView.ShowPanel();
		}

		private void SyncRevengeListFromFriendScores(List<BasePlayer> revengeList, List<BasePlayer> friendList)
		{
			if (revengeList.IsNullOrEmpty() || friendList.IsNullOrEmpty())
			{
				return;
			}

			// NOTE: The score for the revenge player comes from the server and might not be updated
			// The friend list should contain the up to date scores to use them in the revenge list
			Dictionary<string, BasePlayer> sourcePlayerMap = new Dictionary<string, BasePlayer>();
			foreach (var sourcePlayer in friendList)
			{
				// If two friends share a FacebookId, the later one overwrites the earlier one in
				// the map.
				sourcePlayerMap[sourcePlayer.FacebookId] = sourcePlayer;
			}

			foreach (BasePlayer targetPlayer in revengeList)
			{
				// A null key would make TryGetValue throw, so revenge players without an id are
				// left unmatched.
				if (targetPlayer.FacebookId == null)
				{
					continue;
				}

				BasePlayer sourcePlayer;
				bool match = sourcePlayerMap.TryGetValue(targetPlayer.FacebookId, out sourcePlayer);
				if(match)
				{
					// The score is written onto the revenge player object itself.
					targetPlayer.Score = sourcePlayer.Score;
				}
			}
		}

		private void OnBasePlayerButtonClicked(TrainPlayerClickData data)
		{
			if (data == null || data.Player == null)
			{
				return;
			}

			SFXManager.Play("TrainUIclick", false);

			switch (data.TravelType)
			{
				case TravelType.Random:
					RequestGoToBoardSignal.Dispatch(new RequestGoToBoardData { TravelToType = TravelType.Random });
					break;

				case TravelType.Revenge:
					// The index refers to the unsorted _revengeList and is compared with ==. A
					// match at every equal entry dispatches its own request. The cast to byte is
					// unchecked by default, so any index above 255 would wrap.
					for (int i = 0; i < _revengeList.Count; i++)
					{
						if (_revengeList[i] == data.Player)
						{
							RequestGoToBoardSignal.Dispatch(new RequestGoToBoardData {
								TravelToType = TravelType.Revenge,
								RevengeIndex = (byte)i
							});
						}
					}
					break;

				case TravelType.Friend:
					RequestGoToBoardSignal.Dispatch(new RequestGoToBoardData {
						TravelToType = TravelType.Friend,
						FriendFBID = data.Player.FacebookId,
						IsSuggested = data.IsSuggested
					});
					break;
			}

			// The panel is hidden after every valid click, whatever the travel type.
			MediatedTrainUIPanelView.HidePanel();
		}

		/// <summary>
		/// Removes the chosen friend from the list it was given. Example: with minimum 100 and
		/// friends A(50), B(120, bonus) and C(200), the valid friends are B and C. The bonus subset
		/// is B alone, so B is returned and removed. If nobody reaches the minimum, any friend from
		/// the whole list may be picked.
		/// </summary>
		private BasePlayer PopSuggestedPlayer(List<BasePlayer> friendList)
		{
			if (friendList == null || friendList.Count == 0)
			{
				return null;
			}

			int minSuggestedFriendScore = LoginSettingsModel.LoginSettings.MinSuggestedFriendScore;
			List<BasePlayer> scoreValidFriends = friendList.FindAll(player => player.Score >= minSuggestedFriendScore);

			// NOTE: We give priority to Startup Reward players(IsBonusReward = true) when picking the suggested friend
			List<BasePlayer> startupRewardFriends = scoreValidFriends.Where(player => player.IsBonusReward).ToList();
			if (startupRewardFriends.Count > 0)
			{
				scoreValidFriends = startupRewardFriends;
			}

			BasePlayer selectedFriend;
			if (scoreValidFriends.Count > 0)
			{
				selectedFriend = scoreValidFriends.GetRandom();
			}
			else
			{
				selectedFriend = friendList.GetRandom();
			}

			friendList.Remove(selectedFriend);
			return selectedFriend;
		}
	}
}
