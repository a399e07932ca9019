/*
 * Mediates the mayor chat bubble. While it is registered, every back panel click is passed to the
 * view's Skip. When the view is disabled, it logs an error if the stories never initialized, then
 * dispatches MayorChatEndedSignal so listeners learn the chat is over.
 */
using MideRel.Logs;
using strange.extensions.mediation.impl;
using UnityEngine;
using LoggingService = BoardKings.Logs.IBKLoggingService;
using BackPanelViewClickSignal = BoardKings.GUI.Signals.BackPanelViewClickSignal;
using MayorChatEndedSignal = BoardKings.DependencyBunnies.Signals.MayorChatEndedSignal;

namespace BoardKings.DependencyBunnies
{
    public class MayorChatMediator : Mediator
	{
		private const string MAYOR_CHAT_LOAD_ERROR_MSG = "Failed to load mayor chat bubble";
		
		[Inject]
		public BackPanelViewClickSignal BackPanelViewClickSignal { get; private set; }
		[Inject]
		public MayorChatEndedSignal MayorChatEndedSignal { get; private set; }
		[Inject]
		public MayorChatView View { get; private set; }
		[Inject]
		public LoggingService LoggingService { get; private set; }

		public override void OnRegister()
		{
			base.OnRegister();
			BackPanelViewClickSignal.AddListener(Skip);
		}

		public override void OnRemove()
		{
			base.OnRemove();
			BackPanelViewClickSignal.RemoveListener(Skip);
		}

		/// <summary>
		/// The click position is ignored; any back panel click advances the chat by one story.
		/// </summary>
		private void Skip(Vector2 unused)
		{
			View.Skip();
		}

		public override void OnDisabled()
		{
			base.OnDisabled();
			// IsInitialized stays false when the view found no Stories container in Awake and
			// destroyed itself.
			if (View.IsInitialized == false)
			{
				LoggingService.Log(MAYOR_CHAT_LOAD_ERROR_MSG, LogLevelType.Error);
			}

			MayorChatEndedSignal.Dispatch();
		}
	}
}
