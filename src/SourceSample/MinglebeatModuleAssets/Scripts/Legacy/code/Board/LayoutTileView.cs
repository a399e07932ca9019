/*
 * Turns tile states into calls on the shared tiles controller, each keyed by this tile's
 * TileContext. The paint methods map building, mingle, landmark and risk enums to tile types and
 * visual states. The steal tile caches the current king's key count and the rolls left, so it can
 * switch between a locked countdown and an unlocked amount and redraw either later. Highlight
 * tweens run as one coroutine at a time, and three collectible controllers show or hide quest and
 * sticker items. Initialize dispatches TileInitializedSignal and mouse clicks dispatch
 * TileClicked, both of which the mediator listens to.
 */
using BoardKings.Building;
using BoardKings.Layouts;
using BoardKings.Layouts.Definitions;
using BoardKings.Layouts.InGame;
using BoardKings.Layouts.Tool;
using BoardKings.LoginSettings;
using BoardKings.Mingleboard.Data;
using BoardKings.Path.Data;
using BoardKings.Player;
using BoardKings.Themes.Data;
using strange.extensions.signal.impl;
using System.Collections;
using UnityEngine;

namespace BoardKings.Board
{
	public class LayoutTileView : BaseTileView
	{
		/// <summary>
		/// These are the paint kinds the mediator picks for landmark tiles.
		/// </summary>
		public enum LanmkarkPaintType
		{
			Regular,
			Card,
			Special,
		}

		[SerializeField]
		private TileCollectibleController _layoutQuestBrickController;

		[SerializeField]
		private TileCollectibleController _missionJuiceController;

		[SerializeField]
		private TileCollectibleController _stickerPackController;

		public readonly Signal TileInitializedSignal = new Signal();
		public readonly Signal TileClicked = new Signal();

		/// <summary>
		/// The cached key sum is shown once the steal tile is unlocked, and the cached roll count
		/// lets TogglePartyMode redraw the tile.
		/// </summary>
		private long _cachedStealSum;
		private int _cashedStealRollsToUnlock;

		/// <summary>
		/// _wasInitialized stays false until the first unlock, and that first unlock plays no steal
		/// effects. _wasUnlocked stops repeated unlocks from redrawing.
		/// </summary>
		private bool _wasInitialized;
		private bool _wasUnlocked;

		/// <summary>
		/// This holds the running tween so that a new tween can stop it.
		/// </summary>
		private Coroutine _highlightCoroutine;

		public override void Initialize(InGameTilesController tilesController, DefinitionTile definition)
		{
			base.Initialize(tilesController, definition);
			// Risk is reset without animation before the signal fires, so the mediator registers a
			// tile in a neutral state.
			SetTileAtRisk(RiskType.None, false, false);
			TileInitializedSignal.Dispatch();
		}

		public void SinglePaint(BuildingType buildingType, bool hasCardMultiplier)
		{
			TileType tileType;
			switch (buildingType)
			{
				case BuildingType.Airport:
					tileType = TileType.Train;
					break;

				case BuildingType.Card:
					tileType = hasCardMultiplier ? TileType.Card3x : TileType.Card;
					break;

				case BuildingType.CarrotKing:
					tileType = TileType.Steal;
					break;

				// Empty and every unlisted building type fall back to the Regular tile.
				case BuildingType.Empty:
					tileType = TileType.Regular;
					break;

				case BuildingType.Gatcha:
					tileType = TileType.Gatcha;
					break;

				case BuildingType.PiggyBank:
					tileType = TileType.Piggy;
					break;

				case BuildingType.Police:
					tileType = TileType.Police;
					break;

				case BuildingType.Regular:
					tileType = TileType.Regular;
					break;

				case BuildingType.TownHall:
					tileType = TileType.Townhall;
					break;

				default:
					tileType = TileType.Regular;
					break;
			}

			_tilesController.SetTileType(TileContext, tileType);
		}

		public void BreakPaint(bool isBroken, bool isDestroyed)
		{
			// A destroyed tile is set straight to Empty unless it is a LayoutGame tile, and the
			// broken state is then set independently.
			if (isDestroyed && TileContext.CurrentTileType != TileType.LayoutGame)
			{
				TileContext.CurrentTileType = TileType.Empty;
			}

			_tilesController.SetStateBroken(TileContext, isBroken ? TileBrokenStateType.Damaged : TileBrokenStateType.Normal);
		}

		public void OccupyPaint(bool isOccupied)
		{
			_tilesController.SetStateOccupy(TileContext, isOccupied ? TileOccupyStateType.Occupied : TileOccupyStateType.Free);
		}

		public void LandmarkPaint(LanmkarkPaintType lanmkarkPaint)
		{
			// The initial value covers any unlisted paint kind.
			var tileType = TileType.LandmarkRegular;
			switch (lanmkarkPaint)
			{
				case LanmkarkPaintType.Regular:
					tileType = TileType.LandmarkRegular;
					break;

				case LanmkarkPaintType.Card:
					tileType = TileType.LandmarkCard;
					break;

				case LanmkarkPaintType.Special:
					tileType = TileType.LandmarkSpecial;
					break;
			}

			_tilesController.SetTileType(TileContext, tileType);
		}

		public void LayoutGamePaint()
		{
			_tilesController.SetTileType(TileContext, TileType.LayoutGame);
		}

		public void MinglePaint(MingleTileType mingleTileType)
		{
			// Mingle types not listed below keep the Regular tile.
			TileType tileType = TileType.Regular;
			switch (mingleTileType)
			{
				case MingleTileType.Damage:
					tileType = TileType.MingleDamage;
					break;

				case MingleTileType.Destroy:
					tileType = TileType.MingleDestroy;
					break;

				case MingleTileType.Occupy:
					tileType = TileType.MingleOccupy;
					break;

				case MingleTileType.Premium:
					tileType = TileType.MingleGem;
					break;

				case MingleTileType.Key:
					tileType = TileType.MingleCoin;
					break;

				case MingleTileType.PiggyBank:
					tileType = TileType.MinglePiggy;
					break;

				case MingleTileType.TrainStation:
					tileType = TileType.Train;
					break;

				case MingleTileType.Cop:
					tileType = TileType.Police;
					break;
			}

			_tilesController.SetTileType(TileContext, tileType);
		}

		public void SetHighlight(float targetValue)
		{
			_tilesController.SetTileHighlight(TileContext, targetValue);
		}

		public void TweenHighlight(float targetValue, float tweenDuration, float tweenDelay)
		{
			// Stopping the previous tween keeps two coroutines from writing the highlight at once.
			if (_highlightCoroutine != null)
				StopCoroutine(_highlightCoroutine);

			_highlightCoroutine = StartCoroutine(TweenHightlightCoroutine(targetValue, tweenDuration, tweenDelay));
		}

		public void UpdateProgressBar(float value, Color progressColor)
		{
			_tilesController.SetProgressValue(TileContext, value);
			_tilesController.SetProgressColors(TileContext, progressColor);
		}

		public void HideProgressBar()
		{
			_tilesController.SetActiveProgressType(TileContext, TileActiveProgressType.None);
		}

		public void SetTileAtRisk(RiskType riskType, bool hasCop, bool animate = true)
		{
			TileAtRiskStateType tileRiskStateType;
			switch (riskType)
			{
				case RiskType.DamageRisk:
					tileRiskStateType = TileAtRiskStateType.Damage;
					break;

				case RiskType.OccupyRisk:
					tileRiskStateType = TileAtRiskStateType.Occupy;
					break;

				default:
					tileRiskStateType = TileAtRiskStateType.None;
					break;
			}

			_tilesController.SetTileAtRiskState(TileContext, tileRiskStateType);

			// With animate false, only the state is set, as Initialize does.
			if (!animate)
				return;

			// None plays the close animation, a risk with a cop plays the half animation, and a
			// risk without a cop plays the open animation.
			if (tileRiskStateType == TileAtRiskStateType.None)
				_tilesController.AnimateAtRiskClose(TileContext);
			else if (hasCop)
				_tilesController.AnimateAtRiskHalf(TileContext);
			else
				_tilesController.AnimateAtRiskOpen(TileContext);
		}

		public void OnKingUpdated(MinglePlayer currentKing)
		{
			// The key count is always cached, but the text refreshes only while the tile is
			// unlocked; otherwise it appears at unlock.
			_cachedStealSum = currentKing.Resources.Keys;
			if (!_wasUnlocked)
				return;

			UpdateStealTileAmountText();
		}

		public void UpdateStealTile(int rollsToUnlock)
		{
			_cashedStealRollsToUnlock = rollsToUnlock;
			// Zero or fewer rolls means the tile is unlocked, and repeated unlock calls return
			// early. For example, calling 2, then 0, then 3, then 0 shows "2", then the key amount
			// without effects, then "3", then the key amount with effects.
			if (rollsToUnlock <= 0)
			{
				if (_wasUnlocked)
					return;

				UpdateStealTileAmountText();

				if (_wasInitialized)
					_tilesController.SetStealFxActiveState(TileContext, true);

				_wasInitialized = true;
				_wasUnlocked = true;
			}
			else
			{
				_wasUnlocked = false;
				_tilesController.SetStealState(TileContext, false);
				_tilesController.SetStealFxActiveState(TileContext, false);
				_tilesController.SetStealText(TileContext, rollsToUnlock.ToString());
			}
		}

		private void UpdateStealTileAmountText()
		{
			_tilesController.SetStealState(TileContext, true);
			_tilesController.SetStealText(TileContext, _cachedStealSum.ToString());
		}

		public void SetGatchaState(bool isLocked, int bunniesToUnlock)
		{
			_tilesController.SetGatchaState(TileContext, isLocked);
			_tilesController.SetGatchaText(TileContext, bunniesToUnlock.ToString());
		}

		private IEnumerator TweenHightlightCoroutine(float targetValue, float duration, float tweenDelay)
		{
			// After the delay, the tween interpolates from the current highlight value rather than
			// from a fixed start.
			yield return new WaitForSeconds(tweenDelay);
			float time = 0f;
			float startValue = _tilesController.GetHeighlightValue(TileContext);
			// At duration 0.5 from 0 to 1, time 0.25 sets 0.5. A duration of 0 or less skips the
			// loop.
			while (time < duration)
			{
				float setValue = Mathf.Lerp(startValue, targetValue, time / duration);
				SetHighlight(setValue);
				time += Time.deltaTime;
				yield return null;
			}

			// The last frame usually stops short of the target, so the exact value is set here.
			SetHighlight(targetValue);
		}

		public void ShowHideLayoutQuestItem(bool show, bool immediate)
		{
			_layoutQuestBrickController.ShowHideBrickItem(show, immediate);
		}

		public void ShowHideMissionQuestItem(bool show)
		{
			// The mission item is always animated, never shown immediately.
			_missionJuiceController.ShowHideBrickItem(show, false);
		}

		public void ShowHideStickerPackItem(bool show)
		{
			// When the field is left unset, this does nothing.
			if (_stickerPackController != null)
				_stickerPackController.ShowHideBrickItem(show, false);
		}

		public void TogglePartyMode(bool on)
		{
			if (on)
			{
				_tilesController.SetPartyColor(TileContext);
				return;
			}

			_tilesController.ResetTilePartyColor(TileContext);
			// Turning party mode off on a steal tile clears _wasUnlocked and replays the cached
			// roll count so the steal visuals are redrawn. If the tile was unlocked, this replays
			// the unlock with effects.
			if (TileContext == null || TileContext.CurrentTileType != TileType.Steal)
				return;

			_wasUnlocked = false;
			UpdateStealTile(_cashedStealRollsToUnlock);
		}

		/// <summary>
		/// Unity calls this when the tile's collider is clicked.
		/// </summary>
		private void OnMouseDown()
		{
			TileClicked.Dispatch();
		}
	}
}
