/*
 * Connects the exit popup's two signals: quit ends the application and continue closes the popup.
 * OnInitialize calls the base version before adding its listeners.
 */
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
	public class PopupExitMediator : BasePopupMediator
	{
		[Inject]
		public PopupExitView PopupExitView { get; set; }

		protected override PopupView MediatedBasePopupView
		{
			get { return PopupExitView; }
		}

		protected override PopupType PopupType
		{
			get { return PopupType.Exit; }
		}

		protected override void OnInitialize()
		{
			base.OnInitialize();
			PopupExitView.QuitSignal.AddListener(OnQuitClicked);
			PopupExitView.ContinueSignal.AddListener(OnContinueClicked);
		}

		private void OnQuitClicked()
		{
			// Application.Quit has no effect when running inside the Unity editor.
			Application.Quit();
		}

		private void OnContinueClicked()
		{
			PopupExitView.Close();
		}
	}
}
