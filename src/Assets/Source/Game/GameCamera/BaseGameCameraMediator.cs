/*
 * Connects a camera view to the rest of the game: it turns camera-service and back-panel pointer
 * signals into calls on the view, and relays the view's own events back out as service signals. A
 * small state machine in _currentState works with a drag flag and a user-interaction flag to
 * decide whether the view's free camera movement is enabled. SyncCameraState recomputes that after
 * every change. Moves and animated resets enter Transitioning, and the view's finish events then
 * settle the state in LockedToPosition or Idle. Listeners added in OnRegister are removed one for
 * one in OnRemove, so the two lists must stay paired.
 */
using System;
using System.Collections.Generic;
using BoardKings.Board;
using BoardKings.Board.Data;
using BoardKings.Board.Signals;
using BoardKings.Building;
using BoardKings.GameCamera.Data;
using BoardKings.GUI.Signals;
using BoardKings.Economy;
using BoardKings.Logs;
using BoardKings.Grid;
using BoardKings.LoginSettings;
using UnityEngine;
using BoardKings.Player.Signals;
using strange.extensions.mediation.impl;
using MideRel.Logs;


namespace BoardKings.GameCamera
{
	/// <summary>
	/// States of the mediator's camera state machine; only Idle allows following a target or
	/// dragging the camera by hand.
	/// </summary>
	public enum CameraStateType
	{
		Idle,
		FollowingTarget,
		LockedToPosition,
		Transitioning
	}

	/// <summary>
	/// Subclasses only supply the concrete view through MediatedGameCameraView; all signal handling
	/// and state logic lives here.
	/// </summary>
	public abstract class BaseGameCameraMediator : Mediator
	{
		#region Property Injection

		[Inject]
		public IGridModel GridModel { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public IGameCameraService GameCameraService { get; private set; }

		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; private set; }

		[Inject]
		public BoardDataLoadedSignal BoardDataLoadedSignal { get; private set; }

		[Inject]
		public BackPanelViewPointerUpSignal BackPanelViewPointerUpSignal { get; set; }

		[Inject]
		public BackPanelViewPointerDownSignal BackPanelViewPointerDownSignal { get; set; }

		[Inject]
		public UnJailPlayerSignal UnJailPlayerSignal { get; set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		/// <summary>
		/// Read in both OnRegister and OnRemove, so it must return the same view each time or
		/// listeners would be left attached.
		/// </summary>
		protected abstract IGameCameraView MediatedGameCameraView { get; }

		/// <summary>
		/// Set on back-panel pointer down and cleared on pointer up; it enables camera movement
		/// only while the state is Idle.
		/// </summary>
		bool _isBackPanelDragging;

		/// <summary>
		/// Starts as Idle, the enum's first value, so a follow request right after registering is
		/// accepted.
		/// </summary>
		CameraStateType _currentState;

		/// <summary>
		/// Decides which state the camera settles in after an animated reset finishes: Idle when
		/// true, LockedToPosition when false.
		/// </summary>
		bool _userInteractionEnabled = true;

		/// <summary>
		/// Created on the first pan and reused for every later pan, so at most one such object
		/// exists per mediator.
		/// </summary>
		Transform _panTarget;

		#endregion

		#region UnityEvents

		/// <summary>
		/// Subscribes every view, board, pointer and camera-service handler, then syncs manual
		/// movement with the current state.
		/// </summary>
		public override void OnRegister()
		{
			base.OnRegister();

			MediatedGameCameraView.CameraPositionUpdate.AddListener(this.CameraPositionUpdated);
			MediatedGameCameraView.CameraFinishedMove.AddListener (this.OnCameraFinishedMove);
			MediatedGameCameraView.CameraFinishedMoveToDefaultPosition.AddListener(this.OnCameraDefaulted);
			MediatedGameCameraView.CameraFollowStopped.AddListener(this.OnCameraFollowStopped);
			BackPanelViewPointerDownSignal.AddListener(this.BackPanelDragStart);
			BackPanelViewPointerUpSignal.AddListener(this.BackPanelStartDragEnd);
			UnJailPlayerSignal.AddListener( this.JailCameraLockEnd );
			BoardDataLoadedSignal.AddListener(this.OnBoardDataLoaded);

			// Register for camera service events
			GameCameraService.InitializeCamera.AddListener(this.InitializeCamera);
			GameCameraService.MoveCameraToPosition.AddListener(this.MoveCameraToPosition);
			GameCameraService.ResetCameraToDefaultPositionAndFOV.AddListener(this.ResetCameraAnimated);
			GameCameraService.ResetCameraToDefaultPositionImmediate.AddListener(this.ResetCameraImmediate);
			GameCameraService.StartCameraFollow.AddListener(this.OnStartCameraFollow);
			GameCameraService.StopCameraFollow.AddListener(this.OnStopCameraFollow);
			GameCameraService.SetUserInteractionEnabled.AddListener(this.OnSetUserInteractionEnabled);
			GameCameraService.AnimateCameraFOV.AddListener(this.OnAnimateCameraFOV);
			GameCameraService.PanCameraToPosition.AddListener(this.OnPanCameraToPosition);

			// We may be getting registered after an initial camera state has been set.
			// Synchorize our state machine.
			SyncCameraState();
		}

		/// <summary>
		/// Unsubscribes exactly the handlers added in OnRegister before the base removal runs.
		/// </summary>
		public override void OnRemove ()
		{
			MediatedGameCameraView.CameraPositionUpdate.RemoveListener(this.CameraPositionUpdated);
			MediatedGameCameraView.CameraFinishedMove.RemoveListener (this.OnCameraFinishedMove);
			MediatedGameCameraView.CameraFinishedMoveToDefaultPosition.RemoveListener(this.OnCameraDefaulted);
			MediatedGameCameraView.CameraFollowStopped.RemoveListener(this.OnCameraFollowStopped);
			BackPanelViewPointerDownSignal.RemoveListener(this.BackPanelDragStart);
			BackPanelViewPointerUpSignal.RemoveListener(this.BackPanelStartDragEnd);
			UnJailPlayerSignal.RemoveListener( this.JailCameraLockEnd );
			BoardDataLoadedSignal.RemoveListener(this.OnBoardDataLoaded);

			// Unregister from camera services
			GameCameraService.InitializeCamera.RemoveListener(this.InitializeCamera);
			GameCameraService.MoveCameraToPosition.RemoveListener(this.MoveCameraToPosition);
			GameCameraService.ResetCameraToDefaultPositionAndFOV.RemoveListener(this.ResetCameraAnimated);
			GameCameraService.ResetCameraToDefaultPositionImmediate.RemoveListener(this.ResetCameraImmediate);
			GameCameraService.StartCameraFollow.RemoveListener(this.OnStartCameraFollow);
			GameCameraService.StopCameraFollow.RemoveListener(this.OnStopCameraFollow);
			GameCameraService.SetUserInteractionEnabled.RemoveListener(this.OnSetUserInteractionEnabled);
			GameCameraService.AnimateCameraFOV.RemoveListener(this.OnAnimateCameraFOV);
			GameCameraService.PanCameraToPosition.RemoveListener(this.OnPanCameraToPosition);
			
			base.OnRemove();
		}

		#endregion

		#region Camera Service Event Response

		void InitializeCamera()
		{
			Vector3 centerPosition = BoardModel.BoardWorldPosition;
			// The view is centred on the board's world position and sized by its path tile count.
			MediatedGameCameraView.Initialize(centerPosition, BoardModel.PathTileCount);
		}
		/// <summary>
		/// Only the tile count of the loaded board reaches the view; the reload flag and the reason
		/// are not read.
		/// </summary>
		void OnBoardDataLoaded(BoardData currentBoard, bool isReload, BoardInitializationType reason)
		{
			MediatedGameCameraView.UpdateBoardSize(currentBoard.Tiles.Count);
		}

		void OnStartCameraFollow(Transform target)
		{
			// Follow requests are refused with a warning in every state except Idle, since
			// entering any other state hard-stops following.
			if (_currentState != CameraStateType.Idle) 
			{
				BKLoggingService.Log( String.Format("Unable to follow target while camera is {0}", _currentState), LogLevelType.Warn);
				return;
			}

			MediatedGameCameraView.StartFollowTarget(target);
		}

		// a pan follows a point until the camera looks at it, then stops by itself
		void OnPanCameraToPosition(Vector3 lookAt)
		{
			if (_panTarget == null)
			{
				_panTarget = new GameObject("CameraPanTarget").transform;
				// Passing false keeps the local values, so the position assigned below is what
				// places the target.
				_panTarget.SetParent(transform, false);
			}

			_panTarget.position = lookAt;
			// If the state is not Idle the follow is refused, but the soft stop below is still
			// sent to the view.
			OnStartCameraFollow(_panTarget);
			MediatedGameCameraView.SoftStopFollowingTarget();
		}

		void OnCameraFollowStopped()
		{
			// Forwards the view's stop event so service listeners learn that following ended.
			GameCameraService.CameraFollowingStopped.Dispatch();
		}

		void OnStopCameraFollow()
		{
			// Only a view that is following gets the soft stop; otherwise the request does
			// nothing.
			if (!MediatedGameCameraView.IsFollowing) return;
			MediatedGameCameraView.SoftStopFollowingTarget ();
		}

		/// <summary>
		/// Example: disabling while Transitioning only clears the flag; when the reset later
		/// finishes, OnCameraDefaulted sees false and moves to LockedToPosition instead of Idle.
		/// </summary>
		void OnSetUserInteractionEnabled(bool isEnabled)
		{

			// Discard a no-op change
			if (isEnabled == _userInteractionEnabled)
				return;

			if (isEnabled)
			{
				// When enabling camera control, always go back to the idle state.
				ChangeState( CameraStateType.Idle );

				_userInteractionEnabled = isEnabled;
			}
			else
			{
				// When unlocking, we may be not be in the idle state.
				if (_currentState == CameraStateType.Idle)
				{
					ChangeState( CameraStateType.LockedToPosition );
				}
				else
				{
					// Wait until after the current state resolves to reset camera control
				}
				_userInteractionEnabled = isEnabled;
			}
		}

		/// <summary>
		/// Unlike the soft stop used for service requests, this is the stop ChangeState and
		/// SyncCameraState use whenever following must end at once.
		/// </summary>
		void HardStopCameraFollow()
		{
			MediatedGameCameraView.StopFollowingTarget();
		}

		void OnCameraDefaulted()
		{
			// A finished reset respects the interaction flag, while a finished move below always
			// locks.
			ChangeState(_userInteractionEnabled ? CameraStateType.Idle : CameraStateType.LockedToPosition);
			this.GameCameraService.ResetCameraToDefaultFinished.Dispatch();
		}

		void OnCameraFinishedMove()
		{
			// Every completed move locks the camera whatever the interaction flag; only enabling
			// interaction or a later reset returns it to Idle.
			ChangeState(CameraStateType.LockedToPosition);
			this.GameCameraService.MoveCameraFinished.Dispatch();
		}

		void MoveCameraToPosition(MoveCameraData moveCameraData)
		{
			// Entering Transitioning from another state first hard-stops any follow and disables
			// manual movement before the view starts moving.
			ChangeState( CameraStateType.Transitioning );

			if (moveCameraData.Immediate)
			{
				MediatedGameCameraView.SnapCameraToPosition(moveCameraData);
			}
			else
			{
				MediatedGameCameraView.StartMoveCameraToPosition (moveCameraData); 
			}
		}

		void ResetCameraAnimated()
		{
			ChangeState( CameraStateType.Transitioning );
			MediatedGameCameraView.StartMoveCameraToDefaultPositionAndFOV();
		}

		void ResetCameraImmediate()
		{
			// Unlike the animated reset, this snap leaves _currentState unchanged.
			MediatedGameCameraView.SnapToDefaultPosition();
		}

		void BackPanelDragStart()
		{
			_isBackPanelDragging = true;
			SyncCameraState ();
		}

		void BackPanelStartDragEnd()
		{
			_isBackPanelDragging = false;
			SyncCameraState ();
		}

		/// <summary>
		/// The board and upgrade arguments are not used; leaving jail always triggers an animated
		/// reset.
		/// </summary>
		void JailCameraLockEnd(BoardData boardData, List<BuildingUpgradeData> buildingUpgradeDatas)
		{
			ResetCameraAnimated();
		}

		#endregion

		#region Window & State Management

		/// <summary>
		/// Also resyncs manual movement after each real change, because the drag check depends on
		/// the state.
		/// </summary>
		void ChangeState(CameraStateType targetState)
		{
			// Discard a no-op change
			if (_currentState == targetState)
				return;

			// If entering any other state but idle, stop any target follow that's going on
			if (targetState != CameraStateType.Idle)
			{
				// Leaving Idle always ends a follow, which matches the Idle check in
				// OnStartCameraFollow.
				HardStopCameraFollow();
			}
				
			_currentState = targetState;
			SyncCameraState();
		}

		void SyncCameraState()
		{
			// If the user is actively dragging, enable camera movement
			// BUT, only if we aren't transitioning between states.
			if (_isBackPanelDragging && _currentState == CameraStateType.Idle )
			{
				// Any follow is stopped before movement is enabled, so a drag in Idle takes over
				// from a running follow or pan.
				HardStopCameraFollow();

				MediatedGameCameraView.EnableCameraMovement();
			} 
			else // Otherwise, disable camera movement
			{
				// Covers both a finished drag and any non-Idle state, even while the pointer is
				// still down.
				MediatedGameCameraView.DisableCameraMovement();
			}
		}

		/// <summary>
		/// Relays the view's position updates as a service signal.
		/// </summary>
		void CameraPositionUpdated()
		{
			this.GameCameraService.CameraPositionUpdated.Dispatch();
		}

		void OnAnimateCameraFOV(float newFieldOfView, float? duration)
		{
			// A field of view of zero or below is logged and dropped; a null duration is passed on
			// to the view unchanged.
			if( newFieldOfView <= 0f )
			{
				BKLoggingService.Log( "Animating to bad FOV " + newFieldOfView );
				return;
			}

			MediatedGameCameraView.StartAnimatingFOV( newFieldOfView, duration );		
		}
			
		#endregion
	}
}
