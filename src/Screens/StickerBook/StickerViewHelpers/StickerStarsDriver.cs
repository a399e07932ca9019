/*
 * Builds and colors the row of stars on a sticker slot. SetVisualConfig supplies the active,
 * inactive, darken and lucky configs used to style each star; a missing config leaves a star's
 * colors as they were. Initialize grows a reused pool of star instances to the requested count and
 * hides the extra ones. It also records the last active index, which ActivateNextStar advances one
 * star at a time.
 */
using System.Collections.Generic;
using BoardKings.Stickerbook.Minigames;
using BoardKings.StickerSystem;
using BoardKings.Utils;
using MideRel.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook
{
	[ExecuteInEditMode]
	public class StickerStarsDriver : MonoBehaviour
	{
		#region [ Privates


		#region [ Serialized Fields

		[SerializeField]
		private StickerStar _starPrefab = null;

		[SerializeField]
		private HorizontalLayoutGroup _layoutGroup = null;

		#endregion


		private StarVisualConfig _inactiveConfig;
		private StarVisualConfig _activeConfig;
		private StarVisualConfig _darkenConfig;
		/// <summary>
		/// Replaced only when lucky assets are passed; otherwise the previous value stays.
		/// </summary>
		private StarVisualConfig _luckyConfig;

		/// <summary>
		/// Star instances are kept across calls and only hidden here, never destroyed.
		/// </summary>
		private List<StickerStar> _stars = new List<StickerStar>();

		/// <summary>
		/// A value of -1 means no star is active.
		/// </summary>
		private int _lastActiveIndex = -1;

		#endregion


		public void SetVisualConfig(StickerAlbumStickerAssets stickerAssets, LuckyStickerMiniGameAssets luckyStickerMiniGameAssets)
		{
			_inactiveConfig = stickerAssets.InactiveConfig;
			_activeConfig = stickerAssets.ActiveConfig;
			_darkenConfig = stickerAssets.DarkenConfig;
			if (luckyStickerMiniGameAssets != null)
			{
				_luckyConfig = luckyStickerMiniGameAssets.LuckyConfig;
			}
		}

		public void Initialize(int starCount, bool isActive, bool isLucky)
		{
			_layoutGroup.enabled = true;
			_lastActiveIndex = -1;
			for (int i = 0; i < starCount; i++)
			{
				StickerStar star;
				// For example, with 3 stars requested and 1 pooled, index 0 is reused and shown,
				// and indices 1 and 2 are instantiated.
				if (i > _stars.Count - 1)
				{
					star = Instantiate(_starPrefab, _layoutGroup.transform);
					star.transform.SetSiblingIndex(i);
					_stars.Add(star);
				}
				else
				{
					star = _stars[i];
					star.gameObject.SafeSetActive(true);
				}

				// Unowned lucky stickers get the lucky look. Otherwise owned stickers get all
				// stars active and unowned ones get all stars inactive.
				if (isLucky && !isActive)
				{
					SetStarLuckyState(star);
				}
				else
				{
					SetStarActiveState(star, isActive);
				}
				// When the sticker is owned this ends at starCount - 1; otherwise it stays -1.
				if (isActive)
				{
					_lastActiveIndex = i;
				}
			}

			if (starCount < _stars.Count)
			{
				// For example, requesting 2 stars on a slot that had 5 hides indices 4, 3 and 2.
				for (int i = _stars.Count - 1; i >= starCount; i--)
				{
					_stars[i].gameObject.SafeSetActive(false);
				}
			}
		}

		public void ActivateNextStar()
		{
			var nextActiveStarId = _lastActiveIndex + 1;
			// Checked against the whole pool, hidden stars included.
			if (nextActiveStarId < 0 || nextActiveStarId >= _stars.Count)
			{
				return;
			}

			var star = _stars.GetElementAt(nextActiveStarId);

			SetStarActiveState(star, true);

			_lastActiveIndex = nextActiveStarId;
		}

		public void ToggleLayoutGroup(bool isOn)
		{
			_layoutGroup.enabled = isOn;
		}

		public void DarkenStarsState(bool isDarken)
		{
			// Undarkening applies the active config to every pooled star, whatever state it had
			// before.
			_stars.ForEach(star => SetStarDarkenState(star, isDarken));
		}

		private void SetStarActiveState(StickerStar star, bool isActive)
		{
			var stateType = (isActive) ? StarVisualStateType.Active : StarVisualStateType.Inactive;
			SetStarVisualState(star, stateType);
		}

		private void SetStarLuckyState(StickerStar star)
		{
			SetStarVisualState(star, StarVisualStateType.Lucky);
		}

		private void SetStarDarkenState(StickerStar star, bool isDarken)
		{
			var stateType = (isDarken) ? StarVisualStateType.Darken : StarVisualStateType.Active;
			SetStarVisualState(star, stateType);
		}

		private void SetStarVisualState(StickerStar star, StarVisualStateType starVisualState)
		{
			switch (starVisualState)
			{
				case StarVisualStateType.Active:
					star.ApplyVisualSettings(_activeConfig);
					break;
				case StarVisualStateType.Inactive:
					star.ApplyVisualSettings(_inactiveConfig);
					break;
				case StarVisualStateType.Darken:
					star.ApplyVisualSettings(_darkenConfig);
					break;
				case StarVisualStateType.Lucky:
					star.ApplyVisualSettings(_luckyConfig);
					break;
			}
		}

		public enum StarVisualStateType
		{
			Active,
			Inactive,
			Darken,
			Lucky
		}
	}
}
