/*
 * Animates the main menu button between its menu, close and back icons and a live-news animation,
 * and relays its clicks. The mediator sets BaseState and calls PlayTransition, which plays a named
 * animator state. AnimateToLiveNews and AnimateFromLiveNews play on animator layer 1 and toggle
 * IsPlayingLiveNews. While that flag is set, ActiveState reports LiveNews in place of BaseState.
 */
using BoardKings.Logs;
using BoardKings.Utils.Animation;
using MideRel.Logs;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace BoardKings.GUI.MainButton {
	public class MainMenuButtonView : strange.extensions.mediation.impl.View {
		[Inject] public IBKLoggingService BKLoggingService { get; set; }

		private MideRel.Logs.IJellyLogger Logger { get { return BKLoggingService.GetLogger(GetType().Name); } }

		[SerializeField]
		private Animator _animator;

		[SerializeField]
		private Button _button;

		private static readonly int ToLiveNewsState = Animator.StringToHash("ToLiveNews");
		private static readonly int FromLiveNewsState = Animator.StringToHash("FromLiveNews");

		private const string STATE_BUTTON_MENU_TO_X = "MenuToX";
		private const string STATE_BUTTON_X_TO_BACK = "XToBack";
		private const string STATE_BUTTON_X_TO_MENU = "XToMenu";
		private const string STATE_BUTTON_BACK_TO_MENU = "BackToMenu";
		private const string STATE_BUTTON_BACK_TO_X = "BackToX";
		private static readonly Dictionary<MainMenuButtonStateType, int> PreNewsStateMap = new Dictionary<MainMenuButtonStateType, int> {
			{ MainMenuButtonStateType.Back, 3 },
			{ MainMenuButtonStateType.Close, 2 },
			{ MainMenuButtonStateType.MainMenu, 1 }
		};

		public readonly strange.extensions.signal.impl.Signal OnClicked = new strange.extensions.signal.impl.Signal();

		/// <summary>
		/// While the live-news animation counts as playing, clicks report LiveNews instead of the
		/// side-panel state.
		/// </summary>
		public MainMenuButtonStateType ActiveState {
			get {
				return IsPlayingLiveNews ? MainMenuButtonStateType.LiveNews : BaseState;
			}
		}

		public MainMenuButtonStateType BaseState { get; set; }

		public bool IsPlayingLiveNews { get; private set; }

		public bool IsClickEnabled {
			get { return _button.interactable; }
			set { _button.interactable = value; }
		}

		public void PlayTransition(MainMenuButtonStateType fromState, MainMenuButtonStateType toState) {
			string animationStateName = GetFromToAnimationStateName(fromState, toState);
			Logger.Log("PLAY TRANSITION");
			_animator.Play(animationStateName);
		}

		/// <summary>
		/// Only five transitions are mapped. Any other pair, such as MainMenu to Back or a state to
		/// itself, makes the indexer throw KeyNotFoundException. The map is rebuilt on every call.
		/// </summary>
		private string GetFromToAnimationStateName(MainMenuButtonStateType fromState, MainMenuButtonStateType toState) {
			var FROM_TO_MAP = new Dictionary<MainMenuButtonStateType, Dictionary<MainMenuButtonStateType, string>> {
				{ MainMenuButtonStateType.MainMenu, new Dictionary<MainMenuButtonStateType, string> { { MainMenuButtonStateType.Close, STATE_BUTTON_MENU_TO_X } } },
				{ MainMenuButtonStateType.Close, new Dictionary<MainMenuButtonStateType, string> { { MainMenuButtonStateType.MainMenu, STATE_BUTTON_X_TO_MENU }, { MainMenuButtonStateType.Back, STATE_BUTTON_X_TO_BACK} } },
				{ MainMenuButtonStateType.Back, new Dictionary<MainMenuButtonStateType, string> { { MainMenuButtonStateType.MainMenu, STATE_BUTTON_BACK_TO_MENU }, { MainMenuButtonStateType.Close, STATE_BUTTON_BACK_TO_X} } }
			};

			string toAnimationState = FROM_TO_MAP[fromState][toState];

			return toAnimationState;
		}

		/// <summary>
		/// The flag is set before the animation plays, so a click during the show animation already
		/// reports LiveNews.
		/// </summary>
		public void AnimateToLiveNews() {
			IsPlayingLiveNews = true;

			_animator.Play(ToLiveNewsState, 1);

			Logger.Log("ANIMATE TO LIVE NEWS");
		}

		public void AnimateFromLiveNews() {
			// IsPlayingLiveNews stays true until the animator's BasicAnimationState behaviour
			// reports a state exit. AddOnce makes the handler run for one exit only.
			_animator.GetBehaviour<BasicAnimationState>().ExitSignal.AddOnce((animator, state, layer) => {
				IsPlayingLiveNews = false;
			});

			Logger.Log("ANIMATE TO LIVE NEWS");
			_animator.Play(FromLiveNewsState, 1);
		}

		/// <summary>
		/// Raises OnClicked, which the mediator turns into MainMenuButtonClickedSignal.
		/// </summary>
		public void OnClick() {
			OnClicked.Dispatch();
		}
	}
}
