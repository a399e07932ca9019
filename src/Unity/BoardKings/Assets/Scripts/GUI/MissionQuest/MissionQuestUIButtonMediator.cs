/*
 * Drives the mission quest button on the main screen. It shows or hides the button's GameObject
 * and keeps the view's idle animation loop running, at a pace picked from the mission energy. When
 * injection completes, and again on each open request, the object is reactivated and the loop
 * restarts. A close request hides the object. A main UI visibility change shows the button only
 * while the bottom UI is on and a mission is ongoing. A press plays a click sound and asks for the
 * mission quest panel with MainButton as the source.
 */
using BoardKings.Analytics;
using BoardKings.Audio.SFX;
using BoardKings.GUI.MainPanel.Signals;
using BoardKings.MissonQuest;
using BoardKings.MissonQuest.Signals;
using BoardKings.Utils;
using BoardKings.Utils.StrangeIOC;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.MissionQuest
{
	public class MissionQuestUIButtonMediator : BaseMediator<MissionQuestUIButtonView>
	{
		/// <summary>
		/// Loop timing while energy is at or below the threshold: wait 120 s, play the first
		/// trigger, then wait 5 s before the second.
		/// </summary>
		private const float TIME_TO_ANIMATE_LONG_UNDER_THRESHOLD = 120;
		private const float TIME_TO_ANIMATE_SHORT_UNDER_THRESHOLD = 5;

		/// <summary>
		/// Loop timing once energy exceeds the threshold: the first trigger comes every 30 s
		/// instead of 120 s.
		/// </summary>
		private const float TIME_TO_ANIMATE_LONG_OVER_THRESHOLD = 30;
		private const float TIME_TO_ANIMATE_SHORT_OVER_THRESHOLD = 5;

		[Inject]
		public MissionQuestOpenPanelSignal MissionQuestOpenPanelSignal { get; private set; }

		[Inject]
		public SetMainUIVisibilitySignal SetMainUIVisibilitySignal { get; private set; }

		[Inject]
		public ISFXManager SFXManager { get; private set; }

		[Inject]
		public IMissionStateModel MissionStateModel { get; private set; }

		public override void OnRegister()
		{
			base.OnRegister();

			MediatedView.ShowButtonPressedSignal.AddListener(ShowFellowshipPopup);
			MediatedView.OnOpenRequestedSignal.AddListener(StartupAnimation);
			MediatedView.OnCloseRequestedSignal.AddListener(OnCloseRequestedSignal);

			SetMainUIVisibilitySignal.AddListener(SetUIVisibility);
		}

		public override void OnRemove()
		{
			MediatedView.ShowButtonPressedSignal.RemoveListener(ShowFellowshipPopup);
			MediatedView.OnOpenRequestedSignal.RemoveListener(StartupAnimation);
			MediatedView.OnCloseRequestedSignal.RemoveListener(OnCloseRequestedSignal);

			SetMainUIVisibilitySignal.RemoveListener(SetUIVisibility);
			base.OnRemove();
		}

		[PostConstruct]
		public void Initialize()
		{
			// Runs once injection is done, so the loop starts even if no open request ever
			// arrives.
			StartupAnimation();
		}

		private void StartupAnimation()
		{
			gameObject.SafeSetActive(true);
			StopAllCoroutines();
			// The view stops its earlier loop before it starts a new one, so restarting never
			// stacks two loops.
			SetupAnimationLoop();
		}

		private void SetUIVisibility(SetMainUIVisibilitySignalContext context)
		{
			// A null context or a null ShowBottomUI leaves the button as it is, because the signal
			// says nothing about the bottom UI.
			if(context?.ShowBottomUI == null)
			{
				return;
			}

			gameObject.SafeSetActive(context.ShowBottomUI.Value && MissionStateModel.IsMissionOnGoing);
		}

		private void OnCloseRequestedSignal()
		{
			gameObject.SafeSetActive(false);
		}

		private void ShowFellowshipPopup()
		{
			SFXManager.Play("TapClick");
			MissionQuestOpenPanelSignal.Dispatch(MissionQuestSourceType.MainButton);
		}

		private void SetupAnimationLoop()
		{
			// Example: with threshold 5 and energy 10 the loop uses 30 s and 5 s; with energy 5 it
			// uses 120 s and 5 s.
			var longTime = IsAboveThreshold() ? TIME_TO_ANIMATE_LONG_OVER_THRESHOLD : TIME_TO_ANIMATE_LONG_UNDER_THRESHOLD;
			var shortTime = IsAboveThreshold() ? TIME_TO_ANIMATE_SHORT_OVER_THRESHOLD : TIME_TO_ANIMATE_SHORT_UNDER_THRESHOLD;
			MediatedView.StartAnimationRoutine(longTime, shortTime);
		}

		private bool IsAboveThreshold()
		{
			// Strictly greater, so energy equal to the threshold counts as under it.
			return MissionStateModel.Configuration.EnergyThreshold < MissionStateModel.Configuration.MissionEnergy;
		}
	}
}
