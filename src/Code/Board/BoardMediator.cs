using System.Collections;
using System.Collections.Generic;
using BoardKings.Board.Services;
using BoardKings.Board.Signals;
using BoardKings.Economy;
using BoardKings.Game.DisplayManager;
using BoardKings.Layouts.Definitions;
using BoardKings.Themes;
using BoardKings.Themes.Signals;
using strange.extensions.mediation.impl;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using UnityEngine;

namespace BoardKings.Board
{
	// The board in the scene: when the board's data is initialized (at login, after an expansion, on arrival at another board),
	// the board builder lays its path tiles and building tiles into the view and the board takes its theme's skin, then the board's
	// creation has finished.
	// It is the board's displayer (the tutorial's steps hide and show the tiles' visuals and indicators); the board has no population here.
	public class BoardMediator : Mediator, IBoardDisplayer
	{
		[Inject]
		public IDisplayManager DisplayManager { get; private set; }

		[Inject]
		public BoardView MediatedBoardView { get; private set; }

		[Inject]
		public IBoardBuilderService BoardBuilderService { get; private set; }

		[Inject]
		public BoardInitializedSignal BoardInitializedSignal { get; private set; }

		[Inject]
		public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

		[Inject]
		public ILayoutProvider LayoutProvider { get; private set; }

		[Inject]
		public IBoardModel BoardModel { get; private set; }

		[Inject]
		public ApplyingNewBoardSignal ApplyingNewBoardSignal { get; private set; }

		[Inject]
		public PlayPreExpandAnimationSignal PlayPreExpandAnimationSignal { get; private set; }

		[Inject]
		public PlayPostExpandAnimationSignal PlayPostExpandAnimationSignal { get; private set; }

		[Inject]
		public IThemeChangeService ThemeChangeService { get; private set; }

		private GameObject _layoutInstance;

		public override void OnRegister()
		{
			BoardBuilderService.Initialize(MediatedBoardView);
			BoardInitializedSignal.AddListener(OnBoardInitialized);
			PlayPreExpandAnimationSignal.AddListener(OnPreExpandAnimation);
			PlayPostExpandAnimationSignal.AddListener(OnPostExpandAnimation);
			DisplayManager.RegisterDisplayer<IBoardDisplayer>(this);
		}

		public override void OnRemove()
		{
			BoardInitializedSignal.RemoveListener(OnBoardInitialized);
			PlayPreExpandAnimationSignal.RemoveListener(OnPreExpandAnimation);
			PlayPostExpandAnimationSignal.RemoveListener(OnPostExpandAnimation);
		}

		private void OnBoardInitialized(BoardInitializationType initializationType)
		{
			BoardBuilderService.CreatePathTiles();
			BoardBuilderService.CreateBuildingTiles();
			BoardBuilderService.CalibrateBoardPositionAndSize();
			BoardBuilderService.CreateGoTileAnimationsObject();
			BoardBuilderService.CreatePiggybankTileAnimationsObject();
			CreateLayout();
			ThemeChangeService.ChangeTheme(new ThemeChangeData(BoardModel.Skin, BoardModel.Skin, true));
			StartCoroutine(FinishCreation());
		}

		// the board's layout (its anchors: where the mayor, the police chief, the storyteller... stand) under the board
		private void CreateLayout()
		{
			LayoutProvider.GetCurrentBoardLayout().Then(layout =>
			{
				if (_layoutInstance != null)
				{
					Destroy(_layoutInstance);
				}

				_layoutInstance = Instantiate(layout.Layout.gameObject, MediatedBoardView.transform);
				BoardModel.DefinitionLayout = _layoutInstance.GetComponent<DefinitionLayout>();
				ApplyingNewBoardSignal.Dispatch(layout);
			});
		}

		// the building tiles load their models meanwhile: the creation finishes on the next frame (those that wait on it, as the
		// return to the own board, listen once they have asked for the board)
		private IEnumerator FinishCreation()
		{
			yield return null;
			BoardCreationFinishedSignal.Dispatch();
		}
	
		public void ChangePathTilesVisualsVisibility(bool isVisible)
		{
			MediatedBoardView.Tiles.ForEach(tile => tile.ChangeOnTopVisualsVisibility(isVisible));
		}

		public IPromise AnimatePathTilesVisualsVisibility(bool isVisible, int fromTileIndex, List<BKResource> tileResources = null)
		{
			ChangePathTilesVisualsVisibility(isVisible);
			Promise promise = new Promise();
			promise.Dispatch();
			return promise;
		}

		public void ChangePopulationVisibility(bool isVisible)
		{
		}

		public void ChangeProgressionIndicatiorsVisibility(bool isVisible)
		{
			MediatedBoardView.Tiles.ForEach(tile => tile.ChangeUpgradeIndicatorsVisibility(isVisible));
		}

		// the board's expansion (its new tiles) has no animation here: the expansion goes on at once
		private void OnPreExpandAnimation(int tileCount, System.Action onEnd)
		{
			onEnd();
		}

		private void OnPostExpandAnimation(System.Action onEnd)
		{
			onEnd();
		}

		public void AnimateBuildingsToLandOnTile(int tileIndex, List<BKResource> tileResources, bool animate, System.Action onEnd = null)
		{
			if (onEnd != null)
			{
				onEnd();
			}
		}
	}
}
