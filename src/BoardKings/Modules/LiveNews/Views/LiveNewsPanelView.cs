/*
 * Plays and tracks the live-news banner, and fills it with sender name, text, icon and avatar.
 * PlayShowAnimation marks the banner visible and subscribes to the animator's BasicAnimationState
 * enter events. Entering the Hide state raises WillHide; entering ClosedIdle unsubscribes, clears
 * visibility and raises DidHide. IsLiveNewsVisible guards both show and hide, so repeated calls do
 * nothing. The panel's GameObject starts inactive, and the mediator activates it before showing.
 */
using BoardKings.Logs;
using BoardKings.News;
using BoardKings.Utils.Animation;
using MideRel.Logs;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.LiveNewsPanel {
	public class LiveNewsPanelView : strange.extensions.mediation.impl.View {
		[Inject] public IBKLoggingService BKLoggingService { get; set; }

		private IJellyLogger Logger { get { return BKLoggingService.GetLogger(GetType().Name); } }

		private const string TEXT_FORMAT = "<color={0}>{1}</color> {2}";

		[SerializeField] private Animator _animator;
		[SerializeField] private Image[] _icons;
		[SerializeField] private Text _text;
		[SerializeField] private Image _iconToColor;
		[SerializeField] private Image _avatar;
		[SerializeField] private NewsResourceProvider _resourceProvider;

		private static readonly int AnimStateShow = Animator.StringToHash("Show");
		private static readonly int AnimStateHide = Animator.StringToHash("Hide");
		private static readonly int AnimStateOpenIdle = Animator.StringToHash("OpenIdle");
		private static readonly int AnimStateClosedIdle = Animator.StringToHash("ClosedIdle");
		private static readonly string[] AllAnimatorStateNames = { "Show", "Hide", "OpenIdle", "ClosedIdle" };

		public readonly strange.extensions.signal.impl.Signal WillHide = new strange.extensions.signal.impl.Signal();
		public readonly strange.extensions.signal.impl.Signal DidHide = new strange.extensions.signal.impl.Signal();

		/// <summary>
		/// Records whether WillHide was already raised in this show-hide cycle, so reaching
		/// ClosedIdle raises it only when the Hide state was not entered first.
		/// </summary>
		private bool _didSignalWillHideForCurrentSequence;

		public NewsResourceProvider ResourceProvider { get { return _resourceProvider; } }

		public bool IsLiveNewsVisible { get; private set; }

		/// <summary>
		/// Deactivates the banner at start, before any news arrives.
		/// </summary>
		protected override void Start() {
			ActivateNewsPanel(false);
		}

		public void PlayShowAnimation() {
			if(IsLiveNewsVisible) {
				Logger.Log("ALREADY PLAYING SHOW");
				return;
			}

			AddAnimatorStateHooks();

			IsLiveNewsVisible = true;

			Logger.Log("PLAYING SHOW");

			_animator.Play(AnimStateShow);
		}

		private void AddAnimatorStateHooks() {
			BasicAnimationState basicAnimationState = _animator.GetBehaviour<BasicAnimationState>();
			basicAnimationState.EnterSignal.AddListener(OnAnimatorEnteredState);
		}

		private void RemoveAnimatorStateHooks() {
			BasicAnimationState basicAnimationState = _animator.GetBehaviour<BasicAnimationState>();
			basicAnimationState.EnterSignal.RemoveListener(OnAnimatorEnteredState);
		}

		private void OnAnimatorEnteredState(Animator animator, AnimatorStateInfo state, int layer) {
			Logger.Log("OnAnimatorEnteredState called with state " + AnimatorStateInfoUtils.FindStateName(state, AllAnimatorStateNames));

			// ClosedIdle ends the cycle: hooks are removed, so each show adds exactly one
			// listener, and the flag is reset for the next show.
			if(state.shortNameHash == AnimStateClosedIdle) {
				RemoveAnimatorStateHooks();

				IsLiveNewsVisible = false;

				if(!_didSignalWillHideForCurrentSequence) {
					Logger.Log("CALLING WILLHIDE FALLBACK");
					WillHide.Dispatch();
				}

				Logger.Log("CALLING DIDHIDE");
				DidHide.Dispatch();

				_didSignalWillHideForCurrentSequence = false;
			}else if(state.shortNameHash == AnimStateHide) {
				Logger.Log("CALLING WILLHIDE");
				WillHide.Dispatch();

				_didSignalWillHideForCurrentSequence = true;
			}
		}

		public void ActivateNewsPanel(bool state) {
			_animator.gameObject.SetActive(state);
		}

		/// <summary>
		/// Only plays Hide; visibility is cleared later, when the animator enters ClosedIdle.
		/// </summary>
		public void PlayHideAnimation() {
			if(!IsLiveNewsVisible) {
				Logger.Log("ALREADY PLAYING HIDE ANIMATION");
				return;
			}

			Logger.Log("PLAYING AnimStateHide");

			_animator.Play(AnimStateHide);
		}

		public void SetText(string playerName, Color playerNameColor, string text) {
			_text.supportRichText = true;
			_text.text = string.Format(TEXT_FORMAT, ToRGBHex(playerNameColor), playerName, text);
		}

		/// <summary>
		/// Shows the icon whose sprite matches and hides the rest. First throws
		/// InvalidOperationException if no icon in _icons uses the given sprite.
		/// </summary>
		public void SetIcon(Sprite iconSprite) {
			foreach(var icon in _icons) icon.gameObject.SetActive(false);
			_icons.First(icon => icon.sprite == iconSprite).gameObject.SetActive(true);
		}

		public void SetIconBackground(Color color) {
			_iconToColor.color = color;
		}

		public void SetAvatar(Sprite avatarSprite) {
			_avatar.sprite = avatarSprite;
		}

		/// <summary>
		/// Example: Color(1, 0.5, 0) gives bytes 255, 127, 0 and the string #FF7F00, which is used
		/// as a rich-text color tag.
		/// </summary>
		public static string ToRGBHex(Color c) {
			return string.Format("#{0:X2}{1:X2}{2:X2}", ToByte(c.r), ToByte(c.g), ToByte(c.b));
		}

		/// <summary>
		/// Values are clamped to 0..1 and truncated, so 0.5 becomes 127 rather than 128.
		/// </summary>
		private static byte ToByte(float f) {
			f = Mathf.Clamp01(f);
			return (byte)(f * 255);
		}
	}
}
