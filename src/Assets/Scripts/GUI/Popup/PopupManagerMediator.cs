/*
 * Listens for show-popup requests and passes them to PopupManagerView, which loads or reuses the
 * popup and queues it so that only the head of the queue is visible. For each request it copies
 * the context onto the view and registers a back handler. It also registers close handlers that
 * unregister the back handler, fire a ClosePopupContext's promise together with HidePopupSignal,
 * and dispatch the request's OnShowFinishedSignal. Disabled popup types finish at once without
 * being shown. When the view's queue empties, the pending PopupQueueEmptied promise is resolved
 * and PopupQueueEmptiedAction is raised.
 */
using System;
using System.Collections.Generic;
using BoardKings.Back;
using BoardKings.Game.Communication;
using BoardKings.Game.DisplayManager;
using BoardKings.GUI.Popup.Signals;
using BoardKings.GUI.UICanvas;
using BoardKings.LoginSettings;
using BoardKings.Logs;
using MideRel.Extensions;
using RSG;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
	public class PopupManagerMediator : Mediator, IPopupManagerDisplayer
	{
		private const string LOGGER_PREFIX = "PopupManager";

		/// <summary>
		/// Kept free of duplicates by DisablePopup, so a single Remove in EnablePopup fully
		/// re-enables a type.
		/// </summary>
		private readonly List<PopupType> _disabledPopups = new List<PopupType>();

		private Promise _popupQueueEmptied;

		public event Action PopupQueueEmptiedAction;

		/// <summary>
		/// An empty queue yields an already-resolved promise. Otherwise every caller shares one
		/// pending promise until OnQueueEmptied resolves and clears it, and the next call after
		/// that creates a new one.
		/// </summary>
		public IPromise PopupQueueEmptied
		{
			get
			{
				if (MediatedPopupManagerView.IsQueueEmpty)
				{
					return Promise.Resolved();
				}
				return _popupQueueEmptied ?? (_popupQueueEmptied = new Promise());
			}
		}

		[Inject]
		public IDisplayManager DisplayManager { get; private set; }

		[Inject]
		public ShowPopupSignal ShowPopupSignal { get; set; }

		[Inject]
		public HidePopupSignal HidePopupSignal { get; set; }

		[Inject]
		public ILoginSettingsModel LoginSettingsModel { get; set; }

		[Inject]
		public PopupManagerView MediatedPopupManagerView { get; set; }

		[Inject]
		public IConnectivityService ConnectivityService { get; set; }

		[Inject]
		public IMainUICanvas MainUICanvas { get; private set; }

		[Inject]
		public IBKLoggingService BKLoggingService { get; private set; }

		[Inject]
		public IBackManager BackManager { get; private set; }

		[PostConstruct]
		public void Initialize()
		{
			DisplayManager.RegisterDisplayer<IPopupManagerDisplayer>(this);
			MediatedPopupManagerView.Initialize(MainUICanvas.Canvas, BKLoggingService.GetLogger(LOGGER_PREFIX));
		}

		public override void OnRegister()
		{
			base.OnRegister();
			ShowPopupSignal.AddListener(OnShowPopup);
			MediatedPopupManagerView.QueueEmptied += OnQueueEmptied;
		}

		public override void OnRemove()
		{
			base.OnRemove();
			ShowPopupSignal.RemoveListener(OnShowPopup);
			MediatedPopupManagerView.QueueEmptied -= OnQueueEmptied;
		}

		private void OnQueueEmptied()
		{
			// Cleared before Resolve so that a caller who reads PopupQueueEmptied after new popups
			// were queued gets a new pending promise rather than the one being resolved.
			var queueEmptied = _popupQueueEmptied;
			_popupQueueEmptied = null;
			if (queueEmptied != null)
			{
				queueEmptied.Resolve();
			}
			PopupQueueEmptiedAction.SafeInvoke();
		}

		private void OnShowPopup(ShowPopupData showPopupData)
		{
			// The finished signal is still dispatched, so code waiting on a disabled popup carries
			// on as if it had closed.
			if (_disabledPopups.Contains(showPopupData.PopupType))
			{
				showPopupData.OnShowFinishedSignal.Dispatch();
				return;
			}
            var popupView = MediatedPopupManagerView.LoadPopup(showPopupData.PopupType, showPopupData.PopupPriority, showPopupData.TriggerName);
			popupView.Context = showPopupData.Context;
		    // A back press calls PressedBack only when the view sets BackForExit; otherwise a null
		    // action is passed along with false.
		    BackManager.RegisterBack(popupView, popupView.BackForExit ? popupView.PressedBack : (Action)null, popupView.BackForExit);
		    // Each close handler is wrapped in Once, so it runs at most one time even if the view
		    // is closed again later; the finished signal is registered last.
		    popupView.RegisterOnClose(Once(()=>BackManager.UnregisterBack(popupView)));
		    HandleCloseContext(popupView);
		    popupView.RegisterOnClose(Once(showPopupData.OnShowFinishedSignal.Dispatch));
		}

		private void HandleCloseContext(PopupView popupView)
		{
			popupView.RegisterOnClose(Once(() =>
			{
				var context = popupView.Context as ClosePopupContext;
				if (context != null)
				{
					context.ClosedPromise.Dispatch();
				}
				HidePopupSignal.Dispatch();
			}));
		}

		/// <summary>
		/// Each wrapper captures its own done flag, so the first call runs the action and every
		/// later call on that same wrapper returns at once.
		/// </summary>
		private static Action Once(Action action)
		{
			var done = false;
			return () =>
			{
				if (done)
				{
					return;
				}
				done = true;
				action();
			};
		}

		public void DisablePopup(PopupType popup)
		{
			if (_disabledPopups.Contains(popup))
			{
				return;
			}

			_disabledPopups.Add(popup);
		}

		public void EnablePopup(PopupType popup)
		{
			_disabledPopups.Remove(popup);
		}

		/// <summary>
		/// Adds every PopupType value; values already disabled are skipped by DisablePopup.
		/// </summary>
		public void DisableAll()
		{
			foreach (object popup in Enum.GetValues(typeof(PopupType)))
			{
				DisablePopup((PopupType)popup);
			}
		}

		public void EnableAll()
		{
			// Iterates over a copy because EnablePopup removes from _disabledPopups, and changing
			// a List while iterating over it with foreach throws InvalidOperationException.
			var popupsList = new List<PopupType>(_disabledPopups);

			foreach (var popup in popupsList)
			{
				EnablePopup(popup);
			}
		}
	}
}
