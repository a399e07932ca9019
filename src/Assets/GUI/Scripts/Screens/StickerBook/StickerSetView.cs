/*
 * Shows one sticker set's tile in the album: its title logo, an owned/total counter and a badge,
 * and reports taps with the set id. Initialize stores the id and starts two asset requests whose
 * callbacks fill in the badge and the logo when they resolve. RefreshSticker can be called again
 * later with a fresh model. A tap also runs the one-shot FTUEAction and hides the pulse effect,
 * which SetEnabledPulseEffect creates on first use.
 */
using System;
using BoardKings.StickerSystem;
using BoardKings.Utils;
using BoardKings.GUI.StickerBook.Model;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Linq;
using MideRel.Extensions;

namespace BoardKings.GUI.StickerBook
{
	public class StickerSetView : MonoBehaviour, IStickerPointerClickHandler
	{
		#region [ Privates


		#region [ Serialized Fields

		private const float PULSE_EFFECT_SCALE = 1.6f;
		private const string COUNTER_FORMAT = "{0}/{1}";

		[SerializeField]
		private Image _stickerLogoImage = null;

		[SerializeField]
		private Text _counterText = null;

		[SerializeField]
		private GameObject _badge = null;

		[SerializeField]
		private Sprite _badgeNew = null;

		[SerializeField]
		private GameObject _pulseEffectPrefab = null;

		#endregion


		/// <summary>
		/// Captured in Initialize and sent with every click.
		/// </summary>
		private string _setId;
		private GameObject _pulseEffect;

		#endregion


		public event Action<string> OnStickerClick;
		/// <summary>
		/// Invoked on the next click only, then cleared, so it runs at most once per assignment.
		/// </summary>
		public Action FTUEAction;


		public void Initialize(StickerSetViewModel setModel, IStickerBookAssetProvider assetProvider, string albumId)
		{
			_setId = setModel.Definition.SetId;
			// Hidden until the set title image loads, and stays clear if the bundle has none.
			_stickerLogoImage.color = Color.clear;

			assetProvider.GetLuckyStickerMiniGameAssets(albumId)
				.Then(miniGameBundle =>
				{
					RefreshSticker(setModel, miniGameBundle.LuckyStickerBadge);
				});

			assetProvider.GetAlbumSetSpecific(setModel.Definition.SetId).Then(setBundle =>
			{
				_stickerLogoImage.sprite = setBundle.SetTitleImage;
				_stickerLogoImage.color = setBundle.SetTitleImage != null ? Color.white : Color.clear;
			});
		}

		public void RefreshSticker(StickerSetViewModel viewModel, Sprite miniGameBadge)
		{
			var roleplayStickersCount = viewModel.Stickers.Count(sticker => sticker.HasSticker);
			// For example, 4 owned out of 9 stickers gives "4/9".
			_counterText.text = string.Format(COUNTER_FORMAT, roleplayStickersCount, viewModel.Stickers.Count);

			var badgeSprite = _badge.GetComponent<Image>();

			// The lucky mini-game badge takes priority over the new badge and is always shown; the
			// new badge shows only when the model has new stickers.
			if (viewModel.HasLuckyMiniGame)
			{
				badgeSprite.sprite = miniGameBadge;
				_badge.SafeSetActive(true);
			}
			else
			{
				badgeSprite.sprite = _badgeNew;
				_badge.SafeSetActive(viewModel.HasNew);
			}

			// The two badge sprites may differ in size, so the image is resized after each swap.
			badgeSprite.SetNativeSize();
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			OnStickerClick.SafeInvoke(_setId);
			FTUEAction.SafeInvoke();
			FTUEAction = null;
			SetEnabledPulseEffect(false);
		}

		public void SetEnabledPulseEffect(bool enabled)
		{
			if (_pulseEffect == null)
			{
				// Created on the first call, even one that disables it, and reused on every later
				// call.
				_pulseEffect = Instantiate(_pulseEffectPrefab, transform);
				// As the first sibling it is drawn behind the tile's other children.
				_pulseEffect.transform.SetAsFirstSibling();
				_pulseEffect.transform.localScale = Vector3.one * PULSE_EFFECT_SCALE;
			}

			_pulseEffect.SafeSetActive(enabled);
		}
	}
}
