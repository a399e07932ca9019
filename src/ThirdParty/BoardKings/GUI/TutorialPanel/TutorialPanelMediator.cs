/*
 * Shows timed tutorial messages and returns a promise for each one. The promise is dispatched when
 * its message ends, either because the view's timer runs out or because a newer message replaces
 * it. Only one promise is tracked at a time.
 */
using BoardKings.Game.DisplayManager;
using strange.extensions.mediation.impl;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;
using UnityEngine;

namespace BoardKings.GUI.TutorialPanel
{
	public class TutorialPanelMediator : Mediator, ITutorialDisplayer
	{
		[Inject]
		public IDisplayManager DisplayManager { get; private set; }

		[Inject]
		public TutorialPanelView MediatedTutorialPanelView { get; private set; }

		private IPromise _currentMessagePromise;

		[PostConstruct]
		public void Initialize()
		{
			DisplayManager.RegisterDisplayer<ITutorialDisplayer>(this);
		}

		public IPromise ShowMessage(string text, TextAnchor alignment, float showTimeSecs)
		{
			if (_currentMessagePromise != null)
			{
				// Completes the previous message's promise before it is replaced, so its listeners
				// still fire. This also stops the view's timer and hides the text.
				FireAndForgetCurrentMessagePromise();
			}

			_currentMessagePromise = new Promise();
			MediatedTutorialPanelView.ShowMessage(text, alignment, showTimeSecs, FireAndForgetCurrentMessagePromise);
			return _currentMessagePromise;
		}

		private void FireAndForgetCurrentMessagePromise()
		{
			if (_currentMessagePromise == null)
			{
				return;
			}

			IPromise promise = _currentMessagePromise;
			// The field is cleared before Dispatch, so a listener that calls ShowMessage gets a
			// new promise that is not cleared afterwards.
			ClearCurrentMessagePromise();
			promise.Dispatch();
		}

		private void ClearCurrentMessagePromise()
		{
			MediatedTutorialPanelView.ClearMessage();
			_currentMessagePromise = null;
		}
	}
}
