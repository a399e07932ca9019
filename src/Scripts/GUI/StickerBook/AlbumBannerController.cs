/*
 * Shows and hides a clickable album banner with open and close animations. Each transition returns
 * a promise that resolves when a delayed dispatch fires after the clip's length. Show and Hide
 * cancel each other: starting one cancels the other's dispatch and rejects its pending promise. A
 * repeat call while the same transition is pending is rejected. Until Initialize supplies the
 * dispatcher, both calls resolve at once without animating. A click passes the action from
 * SetupBanner to the click callback.
 */
using System;
using MideRel.Extensions;
using MideRel.Logs;
using UnityEngine;
using UnityEngine.UI;
using RSG;
using BoardKings.Utils;
using BoardKings.Utils.DelayDispatch;
using BoardKings.Utils.Extensions;
using BoardKings.Navigation;

namespace BoardKings.GUI.StickerBook
{
	public class AlbumBannerController : MonoBehaviour
	{
		private const string BANNER_DOUBLE_SHOW_CALL_ERROR = "Banner showing animation already in process";
		private const string BANNER_DOUBLE_HIDE_CALL_ERROR = "Banner hiding animation already in process";
		private const string BANNER_OPEN_ANIMATION_NAME = "BannerAnimationOpen";
		private const string BANNER_CLOSE_ANIMATION_NAME = "BannerAnimationClose";

		[SerializeField] private RectTransform _bannerRect;
		[SerializeField] private Vector2 _startingPosition;
		[SerializeField] private Image _bannerImage;
		[SerializeField] private UnityEngine.Animation _animation;

		private NavigationActionType _navigationAction;
		private IDelayedDispatcher _delayedDispatcher;
		private bool _isVisible;
		private Promise _hidingPromise;
		private Promise _showingPromise;
		private Action<NavigationActionType> _onBannerClicked;
		private string _showDispatchToken;
		private string _hideDispatchToken;

		/// <summary>
		/// True only when the object is active in the hierarchy and the last transition was Show.
		/// </summary>
		public bool IsVisible { get { return gameObject.activeInHierarchy && _isVisible; } }

		public void Start()
		{
			_bannerRect.anchoredPosition = _startingPosition;

			// The banner starts hidden unless Show already ran before Start.
			if(_isVisible == false)
			{
				gameObject.SafeSetActive(false);
			}
		}

		public void Initialize(IDelayedDispatcher delayedDispatcher, Action<NavigationActionType> onBannerClicked)
		{
			_onBannerClicked = onBannerClicked;

			_delayedDispatcher = delayedDispatcher;
		}

        public IPromise Show()
		{
			if(_delayedDispatcher == null)
			{
                return Promise.Resolved();
            }

			if(_showingPromise != null)
			{
				JellyLogger.InternalLogger.Log(BANNER_DOUBLE_SHOW_CALL_ERROR, LogLevelType.Warn);
                return Promise.Rejected(new Exception(BANNER_DOUBLE_SHOW_CALL_ERROR));
            }

			if(_hideDispatchToken != null)
			{
				// Rejecting the pending hide runs its Finally, which clears its fields. Its Then
				// does not run, so the object is not deactivated under the new show.
				RejectPromise(_hideDispatchToken, _hidingPromise);
			}

            gameObject.SafeSetActive(true);
            _animation.Play(BANNER_OPEN_ANIMATION_NAME);
			_isVisible = true;

			_showingPromise = new Promise();

			// Runs on both resolve and reject, freeing the slot so the next Show is accepted.
			_showingPromise.Finally(() => 
			{
				_showingPromise = null;
				_showDispatchToken = null;
			});

            // The promise resolves after the open clip's full length.
            _showDispatchToken = _delayedDispatcher.Dispatch(OnShowDone, _animation[BANNER_OPEN_ANIMATION_NAME].length);

			return _showingPromise;
		}

		public IPromise Hide(bool immediate = false)
		{
			// Hiding an already hidden or uninitialized banner resolves at once.
			if(_delayedDispatcher == null || IsVisible == false)
			{
				return Promise.Resolved();
			}

			if(_hidingPromise != null)
			{
				JellyLogger.InternalLogger.Log(BANNER_DOUBLE_HIDE_CALL_ERROR, LogLevelType.Warn);
				return Promise.Rejected(new Exception(BANNER_DOUBLE_HIDE_CALL_ERROR));
			}

			if(_showDispatchToken != null)
			{
				RejectPromise(_showDispatchToken, _showingPromise);
			}

            _isVisible = false;

            if (immediate)
            {
				// Snaps to the end of the close clip and resolves at once; no dispatch or hiding
				// promise is created.
				_animation.PlayLastFrame(BANNER_CLOSE_ANIMATION_NAME);
                return Promise.Resolved();             
            }

			_animation.Play(BANNER_CLOSE_ANIMATION_NAME);

			_hidingPromise = new Promise();

			// The object is deactivated only when the hide completes, not when a Show rejects it.
			_hidingPromise.Then(() => 
			{
				gameObject.SafeSetActive(false);
			}).Finally(() =>
			{
				_hidingPromise = null;
				_hideDispatchToken = null;
			});

			_hideDispatchToken = _delayedDispatcher.Dispatch(OnHideDone, _animation[BANNER_CLOSE_ANIMATION_NAME].length);

			return _hidingPromise;
		}

        public void SetupBanner(Sprite bannerSprite, NavigationActionType navigationAction)
        {
            _bannerImage.sprite = bannerSprite;
            _bannerImage.preserveAspect = true;
            _navigationAction = navigationAction;
        }

		public void OnClick()
		{
			_onBannerClicked.SafeInvoke(_navigationAction);
		}

		private void OnShowDone()
		{
			// A dispatch that fires after its promise was already cleared is ignored.
			if(_showingPromise == null)
			{
				return;
			}

			_showingPromise.Resolve();
		}

		private void OnHideDone()
		{
			if(_hidingPromise == null)
			{
				return;
			}

			_hidingPromise.Resolve();
		}

		private void RejectPromise(string dispatchToken, Promise promise)
		{
			_delayedDispatcher.Cancel(dispatchToken, false);
			promise.Reject(new Exception("Conflicting banner animations"));
		}
	}
}
