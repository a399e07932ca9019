/*
 * Relays the embedded rewards dialog's before-connect signal through this view's own
 * BeforeConnectingToFacebookSignal, so mediators only need the popup view. It subscribes in Start
 * and unsubscribes in OnDestroy.
 */
using BoardKings.GUI.FacebookRewardsComponent;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
	public class PopupFacebookConnectView : PopupView
	{
		[SerializeField]
		private FacebookRewardsDialog _facebookRewardsDialog;

		public Signal BeforeConnectingToFacebookSignal = new Signal();

		protected override void Start()
		{
			base.Start();
			_facebookRewardsDialog.BeforeConnectingToFacebookSignal.AddListener(OnBeforeReconnectToFacebookSignal);
		}

		private void OnBeforeReconnectToFacebookSignal()
		{
			BeforeConnectingToFacebookSignal.Dispatch();
		}

		protected override void OnDestroy()
		{
			_facebookRewardsDialog.BeforeConnectingToFacebookSignal.RemoveListener(OnBeforeReconnectToFacebookSignal);
			base.OnDestroy();
		}
	}
}
