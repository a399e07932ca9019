/*
 * Animates the duplicates trade button in and out and toggles whether it can be clicked.
 * Initialize must supply the delayed dispatcher before Hide is called, because Hide uses it to
 * deactivate the object. The _isVisible flag lets a Show that comes during a running hide cancel
 * the delayed deactivation.
 */
using System;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using MideRel.Extensions;
using RSG;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.StickerBook
{
	public class StickerDuplicateTradeButtonView : MonoBehaviour
	{
		private const string TRADE_BUTTON_SHOW_ANIMATION_NAME = "BannerAnimationOpen";
		private const string TRADE_BUTTON_HIDE_ANIMATION_NAME = "BannerAnimationClose";
		private const string TRADE_BUTTON_ENABLE_ANIMATION_NAME = "EnableButton";
		private const string TRADE_BUTTON_DISABLE_ANIMATION_NAME = "DisableButton";
		private const string TRADE_BUTTON_CLICK_ANIMATION_NAME = "TradeButtonClick";
		
		[SerializeField]
		private Button _button;
		[SerializeField]
		private Vector2 _startingPosition;
		[SerializeField]
		private UnityEngine.Animation _animation;
		[SerializeField]
		private UnityEngine.Animation _buttonAnimation;

		/// <summary>
		/// Counts as visible only when the object is active and Show was the last call, so a button
		/// still playing its hide animation already reports false.
		/// </summary>
		public bool IsVisible => gameObject.activeInHierarchy && _isVisible;

		private bool _isVisible;
		private Action _onButtonClick;
		private Promise _hidingPromise;
		private IDelayedDispatcher _delayedDispatcher;

		public void Start()
		{
			((RectTransform)transform).anchoredPosition = _startingPosition;
			if(!_isVisible)
			{
				gameObject.SafeSetActive(false);
			}
		}

		public void Initialize(IDelayedDispatcher delayedDispatcher, Action onButtonClick)
		{
			_onButtonClick = onButtonClick;
			_delayedDispatcher = delayedDispatcher;
		}

		public void Show(bool isTradeButtonEnabled)
		{
			gameObject.SafeSetActive(true);
			_button.transform.localScale = Vector3.one;
			_animation.Play(TRADE_BUTTON_SHOW_ANIMATION_NAME);
			_isVisible = true;
			EnableDisableButton(isTradeButtonEnabled);
		}

		public void Hide()
		{
			_isVisible = false;
			EnableDisableButton(false);
			_animation.Play(TRADE_BUTTON_HIDE_ANIMATION_NAME);
			// Deactivation waits for the length of the hide clip. The flag is checked again when
			// it fires, so a Show in between keeps the button active.
			_delayedDispatcher.Dispatch(() =>
			{
				if (!_isVisible)
				{
					gameObject.SafeSetActive(false);
				}
			}, _animation[TRADE_BUTTON_HIDE_ANIMATION_NAME].length);
		}

		public void EnableDisableButton(bool doEnable)
		{
			_button.interactable = doEnable;
			// Cross-fades between the enabled and disabled button animations as interactability
			// changes.
			_buttonAnimation.CrossFade(doEnable ? TRADE_BUTTON_ENABLE_ANIMATION_NAME : TRADE_BUTTON_DISABLE_ANIMATION_NAME);
		}

		public void OnButtonClicked()
		{
			// Calls the action from Initialize first, then plays the click animation.
			_onButtonClick.SafeInvoke();
			_buttonAnimation.CrossFade(TRADE_BUTTON_CLICK_ANIMATION_NAME);
		}
	}
}
