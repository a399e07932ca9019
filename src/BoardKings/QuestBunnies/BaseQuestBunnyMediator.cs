/*
 * Base mediator for quest bunnies that decides whether a bunny's quest entry appears in the quest
 * panel. It listens for board creation, cutscene start and end, party end and mayor chat end, and
 * removes the same listeners when it is removed. Each update borrows the quest panel displayer
 * from the display manager, shows or hides the bunny's quest, then returns the displayer.
 * Subclasses supply the view and may override ShouldShowQuest and OnBoardCreated.
 */
using BoardKings.Board;
using BoardKings.Board.Signals;
using BoardKings.Cutscenes.Action;
using BoardKings.Cutscenes.Signals;
using BoardKings.DependencyBunnies.Signals;
using BoardKings.Game.DisplayManager;
using BoardKings.LayoutTransition;
using BoardKings.PartyMode.Signals;
using BoardKings.Player;
using BoardKings.Quests;
using MideRel.Extensions;
using strange.extensions.mediation.impl;

namespace BoardKings.QuestBunnies
{
	public abstract class BaseQuestBunnyMediator : Mediator, IDisplayBorrower
	{
		[Inject] public IBoardModel BoardModel { get; private set; }

		[Inject] public IPlayerModel PlayerModel { get; private set; }

		[Inject] public ICutsceneSystem CutsceneSystem { get; private set; }

		[Inject] public IDisplayManager DisplayManager { get; private set; }

		[Inject] public IAutoPlaceLandmarksService AutoPlaceLandmarksService { get; private set; }

		[Inject] public BoardCreationFinishedSignal BoardCreationFinishedSignal { get; private set; }

		[Inject] public CutsceneHasStartPlayingSignal CutsceneHasStartPlayingSignal { get; private set; }

		[Inject] public CutsceneHasEndedSignal CutsceneHasEndedSignal { get; private set; }

		[Inject] public PartyEndedSignal PartyEndedSignal { get; private set; }

		[Inject] public MayorChatEndedSignal MayorChatEndedSignal { get; private set; }

		public abstract BaseQuestBunnyView MediatedView { get; }

		public override void OnRegister()
		{
			BoardCreationFinishedSignal.AddListener(OnBoardCreated);
			CutsceneHasStartPlayingSignal.AddListener(SetQuestVisibilty);
			CutsceneHasEndedSignal.AddListener(SetQuestVisibilty);
			MayorChatEndedSignal.AddListener(SetQuestVisibiltyAfterChat);
			PartyEndedSignal.AddListener(SetQuestVisibilty);

			base.OnRegister();
		}

		public override void OnRemove()
		{
			BoardCreationFinishedSignal.RemoveListener(OnBoardCreated);
			CutsceneHasStartPlayingSignal.RemoveListener(SetQuestVisibilty);
			CutsceneHasEndedSignal.RemoveListener(SetQuestVisibilty);
			MayorChatEndedSignal.RemoveListener(SetQuestVisibiltyAfterChat);
			PartyEndedSignal.RemoveListener(SetQuestVisibilty);

			base.OnRemove();
		}

		protected virtual void OnBoardCreated()
		{
			// The view turns itself on or off for the current board; when it ends up hidden, the
			// panel is not updated at all.
			if (!MediatedView.ToggleShowHideByBoardOwnership(BoardModel.IsOwnBoard))
			{
				return;
			}

			SetQuestVisibilty();
		}

		protected void SetQuestVisibilty()
		{
			var displayer = DisplayManager.BorrowDisplayer<IQuestPanelDisplayer>(this);
			// If no displayer is handed out, this update is dropped and nothing is shown or
			// hidden.
			if (displayer == null)
			{
				return;
			}

			if (ShouldShowQuest())
			{
				displayer.ShowBunnyQuest(MediatedView.BunnyType, MediatedView.BunnyTransform);
			}
			else
			{
				displayer.HideBunnyQuest(MediatedView.BunnyType);
			}

			DisplayManager.ReturnDisplayer<IQuestPanelDisplayer>(displayer, this);
		}

		protected virtual bool ShouldShowQuest()
		{
			// The quest shows only on the player's own board, outside a transition and outside a
			// cutscene. For example, the own board during a cutscene gives false, so the quest is
			// hidden.
			return BoardModel.IsOwnBoard && !PlayerModel.IsInTransition && !CutsceneSystem.IsCutscenePlaying;
		}

		//---------------------------------------------------------------------
		// Private
		//---------------------------------------------------------------------

		private void SetQuestVisibiltyAfterChat()
		{
            // After a mayor chat, the quest entry itself is left untouched. Only the bunny is
            // shown, and only when landmark auto-placement is allowed and the player is in
            // transition.
            if (AutoPlaceLandmarksService.IsAllowedToAutoPlaceLandmarks())
            {
                var displayer = DisplayManager.BorrowDisplayer<IQuestPanelDisplayer>(this);
                if (displayer == null)
                {
                    return;
                }
                
				if (PlayerModel.IsInTransition)
				{
					displayer.ShowBunny(MediatedView.BunnyTransform);
				}

				DisplayManager.ReturnDisplayer<IQuestPanelDisplayer>(displayer, this);
            }
		}
	}
}
