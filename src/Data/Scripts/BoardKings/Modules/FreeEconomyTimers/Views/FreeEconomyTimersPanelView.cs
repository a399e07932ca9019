/*
 * Holds the ten perk timer elements the mediator maps by type, and sizes and places the panel's
 * content background to fit a given number of rows. Showing first marks the panel available and
 * then defers to the base show. The mediator passes in the delayed dispatcher after registering
 * and calls the resize with counts already capped at six.
 */
using BoardKings.EngageButton;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils;
using UnityEngine;

namespace BoardKings.FreeEconomyTimersPanel
{
	public class FreeEconomyTimersPanelView : BaseBonusesPanelView
	{
		[SerializeField]
		private RectTransform _contentBackground;
		[SerializeField]
		private float _minContentHeight;
		[SerializeField]
		private float _heightToAddForExtraTimer;
		[SerializeField]
		private int _timersCountConsideredAsExtra;

		[SerializeField]
		float _wantedDistanceFromBottomToPivot = 205f;
		[SerializeField]
		float _heightOverhead = 75f;

		public FreeEconomyTimerElement RockNRollTimer;
		public FreeEconomyTimerElement ExpressTimer;
		public FreeEconomyTimerElement TurboTimer;
		public FreeEconomyTimerElement RollsBoosterTimer;
		public FreeEconomyTimerElement WildCardTimer;
		public FreeEconomyTimerElement DoubleDiceTimer;
		public FreeEconomyTimerElement ExtraTravelTileTimer;
		public FreeEconomyTimerElement ExtraStealTileTimer;
		public FreeEconomyTimerElement ExtraCardTileTimer;
		public FreeEconomyTimerElement IncomeBashTimer;

		public override bool ShowHidePanel(bool show)
		{
			if (show)
			{
				// The panel is set available only when showing; hiding goes straight to the base.
				SetPanelAvailable(true);
			}

			return base.ShowHidePanel(show);
		}

		public void PanelInitialized(IDelayedDispatcher delayedDispatcher)
		{
			// Stores the dispatcher in the inherited field for the base view to use.
			_delayedDispatcher = delayedDispatcher;
		}

		public void ResizeContentHolderToFitElements(int count)
		{
			// Up to _timersCountConsideredAsExtra rows use the fixed minimum height; above that
			// the height grows per row plus _heightOverhead. Example with 100 per row: 5 rows give
			// 5 * 100 + 75 = 575.
			float height = count <= _timersCountConsideredAsExtra ? _minContentHeight : count * _heightToAddForExtraTimer + _heightOverhead;

			var currentSizeDelta = _contentBackground.sizeDelta;
			_contentBackground.sizeDelta = new Vector2(currentSizeDelta.x, height);

			// Places the pivot half the height above the wanted offset; with a centred pivot the
			// bottom edge stays 205 below the anchor whatever the height. Example: height 575
			// gives y = 82.5.
			_contentBackground.anchoredPosition = Vector2.up * (height / 2f - _wantedDistanceFromBottomToPivot);
		}
	}
}
