/*
 * Mediator that passes board moves on to its injected transition view. When asked for a layout, it
 * applies the default theme first and then returns the promise from changing to that layout.
 */
using BoardKings.Quests;
using RSG;
using UnityEngine;

namespace BoardKings.Board
{
	public class TransitionBoardMediator : BasicBoardMediator
	{
		[Inject]
		public TransitionBoardView MediatedBoardView { get; private set; }

		public override BasicBoardView MediatedView => MediatedBoardView;

		[PostConstruct]
		public void Initialize()
		{
			// PostConstruct runs after injection, so MediatedBoardView is already set when the
			// view is told it is initialized.
			MediatedBoardView.NotifyInitialized();
		}

		public void RepositionBoard(Vector3 newPosition)
		{
			MediatedBoardView.RepositionBoard(newPosition);
		}

		public IPromise<SO_LayoutConnections> SetLayout(string layoutId)
		{
			InitDefaultTheme();
			return ChangeLayout(layoutId);
		}
	}
}
