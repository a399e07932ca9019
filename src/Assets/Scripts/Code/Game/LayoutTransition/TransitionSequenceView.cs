/*
 * Drives the scene side of a board layout change. PrepareTransition takes the main board's
 * mediator and disables that board. CreateTransitionBoard then spawns a path board, waits for it
 * to initialize, loads its layout, adds the bunnies and places it beside the main board's start
 * border. SetupPickups and HidePickup show and clear resources along the path. SwitchMainBoard
 * loads the next layout, MoveTransitionBoardNearNextBoard re-anchors the path at the end border,
 * and FinishTransition re-enables the main board and destroys the path board. PrepareTransition
 * must run first, because every position calculation reads the main board mediator it stores.
 */
using System;
using System.Collections.Generic;
using BoardKings.Board;
using BoardKings.Themes.Data;
using BoardKings.UI.MainView;
using BoardKings.Pickup;
using BoardKings.Utils;
using BoardKings.Themes;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;
using MideRel.Extensions;
using BoardKings.Tutorial;

namespace BoardKings.LayoutTransition
{
	public class TransitionSequenceView : View
	{
		/// <summary>
		/// Pairs a bunny clip with a tile threshold. PlayBunnyClip only reads the clip name and
		/// selects the entry by array index.
		/// </summary>
		[Serializable]
		public class BunnyAnimationToPlayerProgress
		{
			public string BunnyClip;
			public int MinTile;
		}

		[SerializeField]
		private TransitionBoardView _transitionBoardPrefab;
		[SerializeField]
		private GameObject _mainBoard;
		[SerializeField]
		private string _transitionPathLayout;
		[Tooltip("The direction of the borders that define where the path begins and ends relative for the current and next layouts.")]
		[SerializeField]
		private Vector3 _startBorderDirection;
		[Tooltip("The direction of the borders that define where the path begins and ends relative for the current and next layouts.")]
		[SerializeField]
		private Vector3 _endBorderDirection;
		[SerializeField]
		private Vector3 _cameraOffsetFromPathPreDice;
		[SerializeField]
		private Vector3 _cameraOffsetFromPathPostDice;
		[SerializeField]
		private Vector3 _addedBoardOffset;
		[SerializeField]
		private Vector3 _playerOffsetFromBorder;
		[SerializeField]
		private GameObject _transitionBunniesPrefab;
		[SerializeField]
		private Vector3 _transitionBunniesOffset;
		[SerializeField]
		private BunnyAnimationToPlayerProgress[] _bunnyAnimationsTiming;
		[SerializeField]
		private SimplePickupController _pickupControllerPrefab;

		private TransitionBoardMediator _transitionBoardMediator;
		private BoardMediator _mainBoardMediator;

		/// <summary>
		/// World position of the transition board. It is first set at the start border plus
		/// _addedBoardOffset, then at the end border without that offset.
		/// </summary>
		private Vector3 _transitionBoardPosition;

		private Transform _transitionBoardTransform;

		/// <summary>
		/// Keyed by index in the playerSteps list, and holds only steps that carry a resource.
		/// </summary>
		private Dictionary<int, SimplePickupController> _pickupControllers;

		private Animator _transitionBunniesAnimator;

		public int NumberOfTransitionPathTiles { get; private set; }

		public Vector3 TransitionBoardPosition { get { return _transitionBoardPosition; } }
		public Vector3 CameraOffsetFromPathPreDice { get { return _cameraOffsetFromPathPreDice; } }
		public Vector3 CameraOffsetFromPathPostDice { get { return _cameraOffsetFromPathPostDice; } }

		public Vector3 StartBorderDirection { get { return _startBorderDirection; } }

		public Transform TransitionBoard { get { return _transitionBoardTransform; } }

		public BunnyAnimationToPlayerProgress[] BunnyAnimationsTiming { get { return _bunnyAnimationsTiming; } }

		public void PrepareTransition()
		{
            // CreateTransitionBoard, CalculateTransitionBoardPosition and
            // GetPlayerStartingPosition all dereference this mediator, so this call must come
            // first.
            _mainBoardMediator = _mainBoard.GetComponent<BoardMediator>();
            _mainBoardMediator.EnableDisableBoard(false);
		}

		/// <returns>Layout who's adjacent border to the current layout is mapped to the connection data given in LayoutsConnectionsConfig</returns>
		public IPromise<SO_LayoutConnections> CreateTransitionBoard(IBoardSkinData currentSkinData)
		{
			var transitionBoard = UnityEngine.Object.Instantiate<TransitionBoardView>(_transitionBoardPrefab, transform);
			if(transitionBoard == null)
			{
				return Promise<SO_LayoutConnections>.Rejected(new NullReferenceException("Transition prefab is missing"));
			}
			_transitionBoardTransform = transitionBoard.transform;

            var boardLoadedPromise = new Promise<SO_LayoutConnections>();
			if (!transitionBoard.IsInitialized)
			{
				// AddOnce applies the layout exactly once, when the board reports it is ready.
				transitionBoard.BoardInitializedSignal.AddOnce(() => SetTransitionLayout(transitionBoard, boardLoadedPromise, currentSkinData));
			}
			// If the board is already initialized, set the layout right away
			else
			{
				SetTransitionLayout(transitionBoard, boardLoadedPromise, currentSkinData);
			}

			// Resolves only after the path layout has loaded and the board has been placed.
			return boardLoadedPromise;
		}

		public void SetupPickups(List<TransitionTileData> playerSteps)
		{
			// Each call starts a fresh map, so indices refer to the latest step list.
			_pickupControllers = new Dictionary<int, SimplePickupController>();
			for (var i = 0; i < playerSteps.Count; i++)
			{
				var step = playerSteps[i];
				if (step.TileResources == null)
				{
					continue;
				}
				var pickup = UnityEngine.Object.Instantiate<SimplePickupController>(_pickupControllerPrefab, _transitionBoardTransform);
				// Step positions are local to the transition board. For example, step (2,0,1) on a
				// board at (10,0,0) puts the pickup at (12,0,1).
				pickup.InitializePickup(BKResourceUtils.GetPurchaseItemType(step.TileResources.Value), step.StepPosition + TransitionBoardPosition, true);

				pickup.Show();
				_pickupControllers[i] = pickup;
			}
		}

        private void SetTransitionLayout(TransitionBoardView transitionBoard, Promise<SO_LayoutConnections> boardLoadedPromise, IBoardSkinData currentSkinData)
        {
			 _transitionBoardMediator = transitionBoard.GetComponent<TransitionBoardMediator>();

			_transitionBoardMediator.SetLayout(_transitionPathLayout).Then((SO_LayoutConnections layoutConfig) =>
			{
				var layoutTransitionBunnies = GameObject.Instantiate(_transitionBunniesPrefab, _transitionBoardTransform);
				layoutTransitionBunnies.transform.localPosition = _transitionBunniesOffset;
				_transitionBunniesAnimator = layoutTransitionBunnies.GetComponent<Animator>();

				ThemeUtils.ChangeBoardSkin(layoutTransitionBunnies, currentSkinData);

				// Stored from the loaded path layout's tile array, so it is valid only after this
				// promise resolves.
				NumberOfTransitionPathTiles = layoutConfig.Layout.Tiles.Length;

				// Runs after SetLayout so BoardSize reflects the loaded layout.
				_transitionBoardPosition = CalculateTransitionBoardPosition(_startBorderDirection) + _addedBoardOffset;
				_transitionBoardMediator.RepositionBoard(_transitionBoardPosition);

				// Resolved last, so callers see the bunnies, tile count and position already set.
				boardLoadedPromise.Resolve(layoutConfig);
			});
		}

		public IPromise<SO_LayoutConnections> SwitchMainBoard(string layoutId)
		{
			return _mainBoardMediator.SetBoardLayout(layoutId, true);
		}

		public void MoveTransitionBoardNearNextBoard()
		{
			// Meant to run after SwitchMainBoard, so the border comes from the next layout.
			// _addedBoardOffset is not reapplied here.
			_transitionBoardPosition = CalculateTransitionBoardPosition(_endBorderDirection);
            _transitionBoardMediator.RepositionBoard(_transitionBoardPosition);
		}

		public void FinishTransition()
		{
            _mainBoardMediator.EnableDisableBoard(true);
            Destroy(_transitionBoardMediator.gameObject);
        }

		public Vector3 CalculateTransitionBoardPosition(Vector3 direction)
		{
			var transitionBoardSize = _transitionBoardMediator.BoardSize;
			var nextBoardBorder = _mainBoardMediator.GetBoardBorder(direction);
			Vector3 newPosition = _mainBoardMediator.transform.position;
			newPosition += nextBoardBorder;
			// Pushes the board half its size outward along the direction, so its edge meets the
			// border. For direction (1,0,0) and a size x of 10, this adds 5 to x. The y component
			// of the direction is ignored.
			newPosition += new Vector3(direction.x * transitionBoardSize.x / 2f, 0f, direction.z * transitionBoardSize.z / 2f);

			return newPosition;
		}

		public Vector3 GetPlayerStartingPosition(bool relative)
		{
			var playerStartingPosition = _mainBoardMediator.GetBoardBorder(_startBorderDirection);
			var playerPosition = playerStartingPosition + _playerOffsetFromBorder;
			if (relative)
			{
				// Converts to coordinates local to the transition board. A world start of (12,0,3)
				// with the board at (10,0,0) gives (2,0,3).
				playerPosition = playerPosition - TransitionBoardPosition;
			}

			return playerPosition;
		}

		public void PlayBunnyClip(int index, bool play)
		{
			// Skips -1 and indices past the end of the timing array.
			if(_bunnyAnimationsTiming.IsNullOrEmpty() || _bunnyAnimationsTiming.Length <= index || index == -1)
			{
				return;
			}

			var animInfo = _bunnyAnimationsTiming[index];
			// Layer -1 lets the Animator find the state on any layer. A normalized time of 0 plays
			// the clip from the start, while 1 jumps straight to its final pose.
			_transitionBunniesAnimator.Play(animInfo.BunnyClip, -1, play ? 0 : 1);
		}

		public void HidePickup(int tileIndex)
		{
			// The map is null before SetupPickups, and tiles without a resource have no entry.
			if (_pickupControllers == null || !_pickupControllers.ContainsKey(tileIndex))
			{
				return;
			}
			_pickupControllers[tileIndex].Hide();
		}
	}
}
