/*
 * Displays one slot of a pooled sticker grid. An unowned sticker shows its number and description;
 * an owned one shows its flat image. The slot also carries a set logo, a frame, stars, new and
 * amount badges, and an optional looping pulse for lucky stickers. Initialize resets the slot to a
 * loader state and applies general style assets when their promise resolves. SetImage or
 * SetLuckyImage then supplies the picture and marks the slot loaded, which is what lets clicks
 * through. _imageCounter tags each image request, so a late promise for an earlier sticker, or for
 * a slot already returned to the pool, is dropped.
 */
using System;
using BoardKings.GUI.StickerBook.Model;
using BoardKings.GUI.StickerBook.StickerViewHelpers;
using BoardKings.Stickerbook.Minigames;
using BoardKings.StickerSystem;
using BoardKings.Utils;
using DG.Tweening;
using MideRel.Extensions;
using RSG;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook
{
	public class StickerView : MonoBehaviour, IStickerPointerClickHandler, IFastPoolItem
	{
		#region [ Privates


		#region [ Serialized Fields

		[SerializeField]
		private StickerStarsDriver _starsDriver = null;

		[Header("For Flat Bundle")]
		[SerializeField]
		private Image _stickerImage = null;


		[Header("For Set Bundle")]
		[SerializeField]
		private Image _setLogoImage = null;


		[Header("For General & Data")]
		[SerializeField]
		private Text _setIdText = null;

		[SerializeField]
		private Text _stickerDescriptionText = null;

		[SerializeField]
		private Image _backImage = null;

		[SerializeField]
		private Image _loaderImage = null;

		[SerializeField]
		private Image _loaderBack = null;

		[SerializeField]
		private Image _frameImage = null;

		[SerializeField]
		private GameObject _newBadge = null;

		[SerializeField]
		private GameObject _mainContent = null;

		[SerializeField]
		private GameObject _loader = null;

		[SerializeField]
		private StickerAmountBadgeView _amountBadge = null;
		#endregion


		/// <summary>
		/// Generation number for image requests, bumped by SetImage, SetLuckyImage and
		/// OnFastDestroy.
		/// </summary>
		private int _imageCounter;
		/// <summary>
		/// Clicks are forwarded only while this is true.
		/// </summary>
		private bool _isLoaded;
		private string _stickerId;
		private Tweener _scaleTween;

		#endregion


		public event Action<string, Vector3> OnStickerClick;


		public string StickerId { get { return _stickerId; } }

		public StickerStarsDriver StarsDriver { get { return _starsDriver; } }


		/// <summary>
		/// stickerId is only shown as the slot's number text. Slots are reused, so every field set
		/// here overwrites the previous sticker's state.
		/// </summary>
		public void Initialize(StickerViewModel sticker, int stickerId, IPromise<StickerAlbumStickerAssets> generalPromise, IPromise<LuckyStickerMiniGameAssets> luckyStickerPromise)
		{

			string setIdTextDebug = stickerId.ToString();

			ChangeSticker(sticker, setIdTextDebug);

			_mainContent.SafeSetActive(false);
			_loader.SafeSetActive(true);
			_isLoaded = false;
			ApplyGeneralAssets(sticker, generalPromise, luckyStickerPromise);

			// A reused slot may still be pulsing from an earlier lucky sticker, so the pulse is
			// stopped unless this sticker also has the mini-game.
			if (_scaleTween != null && !sticker.HasLuckyStickerMiniGame)
			{
				StickerStopScaling();
			}
		}

		public void SetBadgeSafeActive(bool isActive)
		{
			_newBadge.SafeSetActive(isActive);
		}

		/// <summary>
		/// Blank state: neither content nor loader is shown, and clicks are ignored.
		/// </summary>
		public void Initialize()
		{
			_mainContent.SafeSetActive(false);
			_loader.SafeSetActive(false);
			_isLoaded = false;
		}

		public void SetSetLogo(IPromise<StickerSetBundle> setPromise)
		{
			setPromise.Then(set =>
			{
				_setLogoImage.sprite = set.SetStickerBack;
			});
		}

		public void SetLuckyFlatLogo(IPromise<LuckyStickerMiniGameAssets> luckyStickerAssetPromise)
		{
			luckyStickerAssetPromise.Then(luckyStickerAsset =>
			{
				_setLogoImage.sprite = luckyStickerAsset.LuckyStickerFlatLogo;
			});
		}

		public void SetImage(IPromise<StickerFlatAssets> flatPromise)
		{
			_imageCounter++;
			// For example, two SetImage calls in a row give counters 1 and 2. If the first promise
			// resolves last, it sees 2 != 1 and leaves the newer sprite alone.
			var scopedCounter = _imageCounter;
			flatPromise.Then(flat =>
				{
					if (scopedCounter == _imageCounter)
					{
						_stickerImage.sprite = flat.FlatImage;
						SetLoadedComplete();
					}
				});
		}

		public void SetLuckyImage(IPromise<LuckyStickerMiniGameAssets> luckyStickerAssetPromise)
		{
			_imageCounter++;
			var scopedCounter = _imageCounter;
			luckyStickerAssetPromise.Then(luckyStickerAsset =>
			{
				if (scopedCounter == _imageCounter)
				{
					_stickerImage.sprite = luckyStickerAsset.LuckyStickerBack;
					SetLoadedComplete();
				}
			});
			// Starts the pulse loop only once; later calls leave a running tween as it is.
			if (_scaleTween == null)
			{
				StickerStartScaling();
			}
		}

		public void SetLoadedComplete()
		{
			_mainContent.SafeSetActive(true);
			_loader.SafeSetActive(false);
			_isLoaded = true;
		}


		private void ApplyGeneralAssets(StickerViewModel sticker, IPromise<StickerAlbumStickerAssets> generalPromise, IPromise<LuckyStickerMiniGameAssets> luckyStickerPromise)
		{
			generalPromise
				.Then(general =>
				{
					// Lucky stickers wait on a second promise for their materials, colors, logo
					// and lucky star config. Other stickers take the empty-slot look from the
					// general assets.
					if (sticker.IsLuckySticker)
					{
						luckyStickerPromise.Then(luckyStickerAssets =>
							{
								_backImage.material = luckyStickerAssets.LuckyStickerBackMaterial;
								_setLogoImage.material = luckyStickerAssets.LuckyStickerLogoMaterial;
								Color luckyTextColor = luckyStickerAssets.LuckyStickerTextColor;
								_stickerDescriptionText.color = luckyTextColor;
								_setIdText.color = luckyTextColor;
								_loaderImage.color = luckyTextColor;
								_setLogoImage.sprite = luckyStickerAssets.LuckyStickerFlatLogo;

								StarsDriver.SetVisualConfig(general, luckyStickerAssets);
							});
					}
					else
					{
						_backImage.material = general.EmptyBackMaterial;
						_setLogoImage.material = general.EmptyLogoMaterial;
						Color emptyTextColor = general.EmptyTextColor;
						_stickerDescriptionText.color = emptyTextColor;
						_setIdText.color = emptyTextColor;
						_loaderImage.color = emptyTextColor;

						StarsDriver.SetVisualConfig(general, null);
					}

					_loaderBack.color = general.EmptyBackColor;

					// Stars follow the sticker's star count and show the active look only when the
					// sticker is owned.
					StarsDriver.Initialize(sticker.StarCount, sticker.HasSticker, sticker.IsLuckySticker);

					// The frame sprite is picked from the general style set for this sticker.
					StickerStyleFlat properStyle = general.Styles.GetProperStyleFlat(sticker);

					_frameImage.sprite = properStyle.Frame;
				});
		}

		private void ChangeSticker(StickerViewModel viewModel, string setIdText)
		{
			_stickerId = viewModel.Definition.StickerId;

			// Owned stickers show their picture; unowned ones show the number and description
			// instead.
			_stickerImage.gameObject.SafeSetActive(viewModel.HasSticker);

			_setIdText.text = setIdText;
			_setIdText.gameObject.SafeSetActive(!viewModel.HasSticker);

			_stickerDescriptionText.text = viewModel.DescriptionText;
			_stickerDescriptionText.gameObject.SafeSetActive(!viewModel.HasSticker);

			_newBadge.SafeSetActive(viewModel.IsNew);

			_amountBadge.SetAndShowBadgeText(viewModel.Definition.AmountOwned);
		}

		public void UpdateAvailableAmountText(int amountAvailable)
		{
			_amountBadge.SetAndShowBadgeText(amountAvailable);
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (_isLoaded)
			{
				OnStickerClick.SafeInvoke(_stickerId, transform.position);
			}
		}



		public void OnFastInstantiate()
		{
			//Empty
		}

		public void OnFastDestroy()
		{
			// Invalidates pending image callbacks, so a pooled slot is not filled by an old
			// request.
			_imageCounter++;
			_amountBadge.SetAndShowBadgeText(0);
			// Drops the previous owner's listeners before the slot is reused.
			OnStickerClick = null;
			_stickerImage.sprite = null;
			_setLogoImage.sprite = null;

			_isLoaded = false;
		}

		public void DarkenStarsState(bool isDarken)
		{
			StarsDriver.DarkenStarsState(isDarken);
		}

		/// <summary>
		/// Resets the scale so each punch starts from 1.
		/// </summary>
		public void StickerStartScaling()
		{
			transform.localScale = Vector3.one;
			if (_scaleTween == null)
			{
				// The punch shrinks by 0.2 on each axis over 0.7 s with 5 vibrations, after a 1 s
				// delay, and plays twice. On completion this method runs again and takes the
				// restart branch, so the pulse repeats until StickerStopScaling.
				_scaleTween = transform.DOPunchScale(new Vector3(-0.2f, -0.2f, -0.2f), 0.7f, 5, 1).SetEase(Ease.InOutBack, 4, -1).SetDelay(1).SetLoops(2);
				_scaleTween.onComplete = StickerStartScaling;
			}
			else
			{
				_scaleTween.Restart(true, -1);
			}
		}

		public void StickerStopScaling()
		{
			// Kill(false) leaves the current scale in place, so it is reset to 1 next.
			_scaleTween.Kill(false);
			_scaleTween = null;
			transform.localScale = Vector3.one;
		}
	}
}
