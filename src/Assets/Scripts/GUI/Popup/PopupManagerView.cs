/*
 * Loads popup prefabs from Resources by type, keeps one instance per type, and shows them one at a
 * time through a queue. LoadPopup reuses or creates the instance, parents it to a canvas chosen by
 * priority, and appends it to the queue. It shows the popup right away only when it is the sole
 * entry; otherwise it marks it as queued. The close handler registered at creation removes the
 * head of the queue and then shows the next entry or raises QueueEmptied. Initialize supplies the
 * main canvas and the logger used for load failures.
 */
using System;
using System.Collections.Generic;
using MideRel.Extensions;
using MideRel.Logs;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
	public class PopupManagerView : View
	{
		[SerializeField] private Canvas _popupCanvas;

		private Canvas _mainCanvas;
		private IJellyLogger _logger;
		
		/// <summary>
		/// Index 0 is the popup being shown; a close is taken to mean that the head has closed.
		/// </summary>
		private List<PopupView> popupQueue = new List<PopupView>();
		private Dictionary<PopupType, PopupView> popupCache = new Dictionary<PopupType, PopupView>();

		public event Action QueueEmptied;

		public bool IsQueueEmpty
		{
			get { return popupQueue.Count == 0; }
		}

		public void Initialize(Canvas mainCanvas, IJellyLogger logger)
		{
			_mainCanvas = mainCanvas;
			_logger = logger;
		}

		public PopupView LoadPopup(PopupType popupType, PopupPriorityType priority, string triggerName)
		{
			PopupView popupInstance;
			if (!popupCache.TryGetValue(popupType, out popupInstance))
			{
				popupInstance = InstantiatePopup(popupType);
			    // TriggerName is set only when an instance is first created, not when a cached one
			    // is reused.
			    popupInstance.TriggerName = triggerName;
				popupCache.Add(popupType, popupInstance);
			}

			ApplyPopupPriority(popupInstance, priority);
			// Requesting a type that is already queued adds the same instance a second time, so it
			// is shown again after its first close.
			popupQueue.Add(popupInstance);
			// With A already showing, adding B makes the count 2, so B is only marked as queued
			// until A closes.
			if (popupQueue.Count > 1)
			{
				popupInstance.IsQueued = true;
			}
			else
			{
				popupInstance.ShowPopup();
			}

			return popupInstance;
		}

		private void ApplyPopupPriority(PopupView popupInstance, PopupPriorityType priority)
		{
			var parentCanvas = _popupCanvas;
			if (_mainCanvas != null && priority == PopupPriorityType.Regular)//if there is a main canvas in a game room and priority is regular, use the main canvas
			{
				parentCanvas = _mainCanvas;
			}
			// Passing false keeps the popup's local layout values instead of keeping its world
			// position.
			popupInstance.transform.SetParent(parentCanvas.transform, false);
		}

		private PopupView InstantiatePopup(PopupType popupType)
		{
			var resourcesPrefix = "Popup/Popup_";
			// PopupType.Exit, for example, resolves to "Popup/Popup_Exit".
			string popupResourcePath = resourcesPrefix + popupType.ToString();

			var popupPrefab = Resources.Load(popupResourcePath);
			if (popupPrefab == null)
			{
				_logger.Log("Failed to load popup template from Resources: " + popupResourcePath, LogLevelType.Error);
				return null;
			}

			GameObject popupGameObject = Instantiate(popupPrefab) as GameObject;
			if (popupGameObject == null)
			{
				_logger.Log("Failed to instantiate popup template from Resources: " + popupResourcePath, LogLevelType.Error);
				return null;
			}

			var popupView = popupGameObject.GetComponent<PopupView>();
		    // Registered only at creation, so each cached instance carries one queue handler no
		    // matter how often it is shown.
		    popupView.RegisterOnClose(HandlePopupQueue);
		    return popupView;
		}

		private void HandlePopupQueue()
		{
			// Drops the entry for the popup that has just closed, before the next one is shown.
			popupQueue.PopFirst();
		    if (!popupQueue.IsNullOrEmpty())
		    {
		        popupQueue[0].ShowPopup();
		    }
		    else
		    {
		        QueueEmptied.SafeInvoke();
		    }
		}
    }
}
