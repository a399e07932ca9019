/*
 * Shows the train panel, whose contents live in a proxy prefab. The prefab is loaded from
 * Resources the first time InitializeProxy or ShowPanel runs and is then parented under this view.
 * The mediator calls Initialize with the services first, and every setter afterwards goes through
 * _proxy. The proxy's buttons call back into ShowMoreList and ToggleMoreListType, which fire
 * Animator triggers for the expanded list and the friend/revenge tabs. HidePanel resets the random
 * slots, both lists and the animation state.
 */
using BoardKings.Audio;
using BoardKings.External.Facebook;
using BoardKings.GUI.Base;
using BoardKings.GUI.FacebookRewardsComponent;
using BoardKings.GUI.TrainPanel.Animations;
using BoardKings.GUI.TrainPanel.PlayerList;
using BoardKings.GUI.TrainPanel.Signals;
using BoardKings.Mingleboard.Data;
using BoardKings.Player;
using BoardKings.Player.Profile;
using MideRel.Extensions;
using strange.extensions.mediation.impl;
using System;
using System.Collections.Generic;
using UnityEngine;
using BoardKings.Audio.SFX;

namespace BoardKings.GUI.TrainPanel
{
	public class TrainUIPanelView : View
	{
		/// <summary>
		/// Hashed once so that SetTrigger and Play calls do not hash the strings each time.
		/// </summary>
		private static readonly int AnimationOpenTrigger = Animator.StringToHash("Open");
		private static readonly int AnimationFriendsTrigger = Animator.StringToHash("Friends");
		private static readonly int AnimationRevengeTrigger = Animator.StringToHash("Revenge");
		private static readonly int AnimationCloseeTrigger = Animator.StringToHash("Close");

		[SerializeField] private TrainPlayerListItem _listItemPrefab;

		[SerializeField] private string _proxyLoadPath;

		public event Action ToggleFriendRevenge;

		private FastPool _listItemPool;
		private bool _isOpen;
		private bool _isFriendList = true;

		private IProfilePictureProvider _profilePictureProvider;
		private IBKFacebookService _bkFacebookService;
		private TrainUIPlayerButtonClickedSignal _trainUIPlayerButtonClickedSignal;
		private bool _isFacebookConnected;

		private TrainUIProxy _proxy;
		
		public void Initialize(IProfilePictureProvider profilePictureProvider, IBKFacebookService bkFacebookService, TrainUIPlayerButtonClickedSignal onPlayerClickSignal)
		{
			this._profilePictureProvider = profilePictureProvider;
			this._bkFacebookService = bkFacebookService;
			this._trainUIPlayerButtonClickedSignal = onPlayerClickSignal;
		}

		public void ShowMoreList()
		{
			if (_isOpen)
			{
				return;
			}

			// The exit callback is added once, just before the open trigger fires. When the opened
			// state exits, the Animator is switched off. _isOpen blocks a second trigger until
			// ResetPanel clears it.
			TrainUIOpenedStateMachineBehaviour openedStateBehaviour = _proxy.Animator.GetBehaviour<TrainUIOpenedStateMachineBehaviour>();
			openedStateBehaviour.ExitSignal.AddOnce((animator, state, layer) => { ShowMoreListFinishedOpening(); });

			_proxy.Animator.SetTrigger(AnimationOpenTrigger);
			_isOpen = true;
		}

		public void SetFriendsPanel(bool isFacebookConnected)
		{
			_isFacebookConnected = isFacebookConnected;
			// Exactly one of the two is visible: the friends list when Facebook is connected, and
			// the rewards dialog when it is not.
			_proxy.FriendsPlayerList.gameObject.SetActive(isFacebookConnected);
			_proxy.FacebookRewardsDialog.SetVisibile(!isFacebookConnected);
		}

		public void SetRandomPlayer(BasePlayer basePlayer)
		{
			_proxy.RandomPlayerView.SetupView(basePlayer, TravelType.Random, _profilePictureProvider, _bkFacebookService, false);
		}

		public void SetRandomFriend(BasePlayer basePlayer, bool isFacebookConnected)
		{
			_proxy.RandomFriendPlayerView.SetupView(basePlayer, TravelType.Friend, _profilePictureProvider, _bkFacebookService, isFacebookConnected);
		}

		public void ClearRandoms()
		{
			_proxy.RandomFriendPlayerView.Reset();
			_proxy.RandomPlayerView.Reset();
		}

		public void PopulateFriendsList(List<BasePlayer> basePlayers)
		{
			PopulateListCommon(_proxy.FriendsPlayerList, basePlayers, TravelType.Friend);
		}

		public void PopulateRevengeList(List<BasePlayer> basePlayers)
		{
			PopulateListCommon(_proxy.RevengePlayerList, basePlayers, TravelType.Revenge);
		}

		private void PopulateListCommon(TrainPlayerList playerList, List<BasePlayer> basePlayers, TravelType travelType)
		{
			// Null is treated as an empty list, so the list is set up with no items instead of
			// failing.
			if (basePlayers == null)
			{
				basePlayers = new List<BasePlayer>();
			}

			TrainPlayerListProvider rankingListProvider = new TrainPlayerListProvider(_listItemPrefab.gameObject, travelType, basePlayers, _trainUIPlayerButtonClickedSignal, _profilePictureProvider, _bkFacebookService);
			playerList.Setup(rankingListProvider);
		}

		public void ToggleMoreListType()
		{
			// The Animator may have been switched off after opening, so it is re-enabled before
			// the trigger.
			_proxy.Animator.enabled = true;
			_isFriendList = !_isFriendList;
			_proxy.Animator.SetTrigger(_isFriendList ? AnimationFriendsTrigger : AnimationRevengeTrigger);
			ToggleFriendRevenge.SafeInvoke();
		}

		public void ShowPanel()
		{
			// ShowPanel can be the first call, so it creates the proxy if needed.
			InitializeProxy();
			_proxy.MainPanel.SetActive(true);
		}

		public void HidePanel()
		{
			ResetPanel();
			_proxy.MainPanel.SetActive(false);
		}

		public void ResetPanel()
		{
			ClearRandoms();
			// Playing at normalized time 1 jumps straight to the end of Close on layer 0 and
			// Friends on layer 1. This is only done while the panel is active in the hierarchy.
			// The flags below are reset to the same closed, friends-tab state.
			if (_proxy.MainPanel.activeInHierarchy)
			{
				_proxy.Animator.enabled = true;
				_proxy.Animator.Play(AnimationCloseeTrigger, 0, 1f);
				_proxy.Animator.Play(AnimationFriendsTrigger, 1, 1f);
			}
			_isOpen = false;
			_isFriendList = true;

			_proxy.FriendsPlayerList.Clear();
			_proxy.RevengePlayerList.Clear();
		}

		public void InitializeProxy()
		{
			if (_proxy == null)
			{
				TrainUIProxy proxyPrefab = Resources.Load<TrainUIProxy>(_proxyLoadPath);
				// Instantiated with worldPositionStays false so the proxy takes this view's local
				// space. Its scale is then forced to one.
				_proxy = Instantiate(proxyPrefab, this.transform, false) as TrainUIProxy;
				_proxy.transform.localScale = Vector3.one;
				_proxy.InitializeButtons(ShowMoreList, ToggleMoreListType);
			}
		}

		private void ShowMoreListFinishedOpening()
		{
			TurnOffAnimatorToEnableScrolling();
		}

		private void TurnOffAnimatorToEnableScrolling()
		{
			// Disabling the Animator stops it from writing the animated properties every frame.
			_proxy.Animator.enabled = false;
		}

		private void ReturnListItemsToPool(Transform listParent)
		{
			var listItems = listParent.GetComponentsInChildren<BasePlayerUIView>();
			foreach (var listItem in listItems)
			{
				_listItemPool.FastDestroy(listItem.gameObject);
			}
		}
	}
}
