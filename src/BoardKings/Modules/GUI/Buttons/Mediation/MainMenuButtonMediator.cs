/*
 * Drives the main menu button's icon from side panel and live-news signals, and reports its
 * clicks. A click on the view dispatches MainMenuButtonClickedSignal with the view's active state.
 * Side-panel content changes are mapped to button states and played as view transitions. Live-news
 * show and hide signals start the view's banner animations.
 */
using BoardKings.GUI.LiveNewsPanel.Signals;
using BoardKings.GUI.MainButton.Signals;
using BoardKings.GUI.SidePanel;
using BoardKings.GUI.SidePanel.Signals;
using BoardKings.GUI.MainMenu.Signals;
using BoardKings.Logs;
using BoardKings.Utils.StrangeIOC;

namespace BoardKings.GUI.MainButton {
	public class MainMenuButtonMediator : BaseMediator<MainMenuButtonView> {
		private SidePanelContentType _sidePanelRootContent;

		[Inject]
		public IBKLoggingService BKLoggingService { get; set; }

		private MideRel.Logs.IJellyLogger Logger {
			get { return BKLoggingService.GetLogger(GetType().Name); }
		}

		public override void OnRegister() {
			MediatedView.OnClicked.AddListener(() => {
				Logger.Log("VIEW ON CLICKED", MideRel.Logs.LogLevelType.Log);
				GetSignal<MainMenuButtonClickedSignal>().Dispatch(MediatedView.ActiveState);
			});

			AddListener<SidePanelContentWillChangeSignal, SidePanelContentType, SidePanelContentType>(HandleSidePanelContentChange);
			AddListener<LiveNewsWillShowSignal>(MediatedView.AnimateToLiveNews);
			AddListener<LiveNewsWillHideSignal>(MediatedView.AnimateFromLiveNews);
		}

		private void HandleSidePanelContentChange(SidePanelContentType @from, SidePanelContentType to) {
			// Content opened from an empty panel becomes the root, which ContentToState later maps
			// to Close.
			if(from == SidePanelContentType.None) {
				_sidePanelRootContent = to;
			}

			var previousState = ContentToState(from);
			var toState = ContentToState(to);
			MediatedView.BaseState = toState;

			Logger.Log("SIDE PANEL CONTENT CHANGE CALLBACK");
			MediatedView.PlayTransition(previousState, toState);
		}

		/// <summary>
		/// Example: with the root set to content A, None gives MainMenu, A gives Close and any
		/// other content gives Back.
		/// </summary>
		public MainMenuButtonStateType ContentToState(SidePanelContentType sidePanelContent) {
			if(sidePanelContent == SidePanelContentType.None) {
				return MainMenuButtonStateType.MainMenu;
			} else if(sidePanelContent == _sidePanelRootContent) {
				return MainMenuButtonStateType.Close;
			} else {
				return MainMenuButtonStateType.Back;
			}
		}
	}
}
