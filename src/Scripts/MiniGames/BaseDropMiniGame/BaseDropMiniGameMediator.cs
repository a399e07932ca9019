/*
 * Connects a drop mini-game view to the camera, the main UI canvas and the engage button.
 * OnRegister subscribes to the view's signals and sets the view's mediator flag, which the view
 * waits on before it starts. When the view reports it is initialized, input is locked and the
 * view's UI moves into the main canvas. An interactive game also moves the camera to the view's
 * look line and hides the engage button. Input unlocks half a second after the camera move ends,
 * the event signal shakes the camera, and pre-finish undoes the camera and button changes. Pooling
 * reuses OnRegister and OnRemove.
 */
using System.Collections;
using BoardKings.Dice.Signals;
using BoardKings.EngageButton;
using BoardKings.GameCamera;
using BoardKings.GameCamera.Data;
using BoardKings.GUI.UICanvas;
using BoardKings.MiniGames.EngageButton;
using BoardKings.Utils;
using strange.extensions.mediation.impl;
using strange.extensions.signal.api;
using UnityEngine;

namespace BoardKings.MiniGames.BaseDropMiniGame
{
	public abstract class BaseDropMiniGameMediator : Mediator, IFastPoolItem
	{
		[Inject]
		public IMainUICanvas MainUICanvas { get; private set; }

		[Inject]
		public IGameCameraService GameCameraService { get; private set; }
		
		[Inject]
		public IEngageButtonService EngageButtonService { get; private set; }
		
		[Inject]
		public StartAttackDiceFlowSignal StartAttackDiceFlowSignal { get; private set; }
		
		private const float MINIGAME_INPUT_LOCK_DELAY = 0.5f;
		
		/// <summary>
		/// Set only while an interactive game holds the engage button, and used as the token to pop
		/// it. While it is non-null, the camera and the button still need restoring.
		/// </summary>
		private IEngageButtonState _currentEngageButtonState;
		
		
		protected abstract BaseDropMiniGameView MediatedMiniGameView { get; }
		
		
		public override void OnRegister()
		{
			MediatedMiniGameView.MiniGameEvent.AddListener(OnMiniGameEvent);
			MediatedMiniGameView.MiniGameInitialized.AddListener(OnMiniGameInitialized);
			MediatedMiniGameView.MiniGamePreFinished.AddListener(OnMiniGamePreFinished);
			
			// Must come after the listeners are added. The view's start coroutine waits on this
			// flag and then dispatches MiniGameInitialized, which would otherwise go unheard.
			MediatedMiniGameView.SetMediatorInitialized(true);
			
			StartAttackDiceFlowSignal.AddListener(StartAnimation);
		}

		public override void OnRemove()
		{
			MediatedMiniGameView.SetMediatorInitialized(false);
			MediatedMiniGameView.MiniGameEvent.RemoveListener(OnMiniGameEvent);
			MediatedMiniGameView.MiniGameInitialized.RemoveListener(OnMiniGameInitialized);
			MediatedMiniGameView.MiniGamePreFinished.RemoveListener(OnMiniGamePreFinished);
			
			StartAttackDiceFlowSignal.RemoveListener(StartAnimation);
		}

		private void OnMiniGameInitialized()
		{
			// Input starts locked for every game; only the interactive path unlocks it, once the
			// camera has arrived.
			DisableMiniGameInput();
			MediatedMiniGameView.BorrowUI(MainUICanvas.Canvas);
			
			if (MediatedMiniGameView.IsInteractive)
			{
				InitializeMiniGameInteractiveElements();
			}
		}

		private void InitializeMiniGameInteractiveElements()
		{
			Line cameraTransform = MediatedMiniGameView.GetCameraLook();
			MoveCameraData moveCameraData = new MoveCameraData()
			{
				WorldPosition = cameraTransform.Point1,
				LookAt = cameraTransform.Point2
			};
			GameCameraService.MoveCameraToPosition.Dispatch(moveCameraData);
			// AddOnce ties the unlock to this camera move only, so later camera moves leave input
			// alone.
			GameCameraService.MoveCameraFinished.AddOnce(EnableDelayedMiniGameInput);

			_currentEngageButtonState = new InvisibleEngageButtonState();
			EngageButtonService.EngageButtonPushStateSignal.Dispatch(_currentEngageButtonState);
		}

		private IEnumerator EnableDelayedMiniGameInputCoro(float delay)
		{
			yield return new WaitForSeconds(delay);
			EnabledMiniGameInput();
		}

		private void EnableDelayedMiniGameInput()
		{
			// Input unlocks MINIGAME_INPUT_LOCK_DELAY (0.5) seconds after the camera stops, not at
			// the moment it stops.
			StartCoroutine(EnableDelayedMiniGameInputCoro(MINIGAME_INPUT_LOCK_DELAY));
		}
		
		private void DisableMiniGameInput()
		{
			MediatedMiniGameView.IsInputDisabled = true;
		}

		private void EnabledMiniGameInput()
		{
			MediatedMiniGameView.IsInputDisabled = false;
		}

		private void OnMiniGamePreFinished()
		{
			// Only interactive games changed the camera and the button, so non-interactive games
			// have nothing to undo here.
			if (MediatedMiniGameView.IsInteractive)
			{
				GameCameraService.ResetCameraToDefaultPositionAndFOV.Dispatch();
				EngageButtonService.EngageButtonPopStateSignal.Dispatch(_currentEngageButtonState);
				_currentEngageButtonState = null;
			}
		}
		
		private void OnMiniGameEvent()
		{
			GameCameraService.ShakeCamera.Dispatch(MediatedMiniGameView.ActionShake);
		}
		
		private void StartAnimation(IBaseSignal baseSignal, object[] objects)
		{
			// Non-interactive games start themselves from the view once initialized, so the dice
			// flow only starts interactive ones.
			if (!MediatedMiniGameView.IsInteractive)
			{
#pragma warning disable 0162
				return;
#pragma warning restore 0162
			}
			MediatedMiniGameView.StartMiniGame();
		}

		/// <summary>
		/// Pool reuse runs the same wiring as a fresh registration.
		/// </summary>
		public void OnFastInstantiate()
		{
			OnRegister();
		}

		public void OnFastDestroy()
		{
			// a game pooled before its end (its tile pooled by a board rebuild) gives the engage button and the camera back as its end does
			if (_currentEngageButtonState != null) OnMiniGamePreFinished();
			OnRemove();
			MediatedMiniGameView.Reset();
		}
	}
}
