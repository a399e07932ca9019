/*
 * Holds the references of the instantiated train panel prefab. Its two button handlers forward to
 * actions that the view supplies through InitializeButtons.
 */
using BoardKings.GUI.FacebookRewardsComponent;
using BoardKings.GUI.TrainPanel.PlayerList;
using MideRel.Extensions;
using System;
using UnityEngine;

namespace BoardKings.GUI.TrainPanel
{
	public class TrainUIProxy : MonoBehaviour
	{
		/// <summary>
		/// Public fields are serialized by Unity, so the prefab supplies these references.
		/// </summary>
		public GameObject MainPanel;
		public TrainBasePlayerUIView RandomPlayerView;
		public RandomFriendTrainPlayerUIView RandomFriendPlayerView;
		public TrainPlayerList FriendsPlayerList;
		public TrainPlayerList RevengePlayerList;
		public FacebookRewardsDialog FacebookRewardsDialog;
		public Animator Animator;

		private Action _showMoreAction;
		private Action _toggleMoreAction;

		public void InitializeButtons(Action showMoreAction, Action toggleMoreAction) {

			_showMoreAction = showMoreAction;
			_toggleMoreAction = toggleMoreAction;
		}

		public void ShowMoreList()
		{
			_showMoreAction.SafeInvoke();
		}

		public void ToggleMoreListType()
		{
			_toggleMoreAction.SafeInvoke();
		}
	}
}
