/*
 * ShowPopup activates the view, draws it above its siblings and raises OnShow, but when the object
 * has not run Start yet the show waits for Start. Close deactivates it, calls OnClosed and
 * notifies listeners added through RegisterOnClose. Setting IsQueued to true hides the view until
 * ShowPopup clears the flag. Subclasses hook OnShown and OnClosed.
 */
using System;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.GUI.Popup
{
	public class PopupView : View
	{
		[SerializeField] private bool _backForExit = true;

		public readonly Signal<PopupView> OnShow = new Signal<PopupView>();
		public readonly Signal BackClickedSignal = new Signal();

		private readonly Signal _closedSignal = new Signal();
		private bool _started;
		private bool _showOnStart;
		private bool _isQueued;

		public object Context { get; set; }

		public string TriggerName { get; set; }

		public bool BackForExit
		{
			get { return _backForExit; }
		}

		//a queued popup waits hidden until the popups before it close
		public bool IsQueued
		{
			get { return _isQueued; }
			set
			{
				_isQueued = value;
				if (value)
				{
					gameObject.SetActive(false);
				}
			}
		}

		protected override void Start()
		{
			base.Start();
			_started = true;
			// ShowPopup before Start only set this flag, so OnShown and OnShow run here, once,
			// after base Start.
			if (_showOnStart)
			{
				Shown();
			}
		}

		public void ShowPopup()
		{
			_isQueued = false;
			gameObject.SetActive(true);
			// The last sibling is drawn on top of the others under the same parent.
			transform.SetAsLastSibling();
			if (_started)
			{
				Shown();
			}
			else
			{
				_showOnStart = true;
			}
		}

		private void Shown()
		{
			_showOnStart = false;
			OnShown();
			OnShow.Dispatch(this);
		}

		protected virtual void OnShown()
		{
		}

		public virtual void Close()
		{
			gameObject.SetActive(false);
			OnClosed();
			_closedSignal.Dispatch();
		}

		protected virtual void OnClosed()
		{
		}

		public void RegisterOnClose(Action onClose)
		{
			_closedSignal.AddListener(onClose);
		}

		public void PressedBack()
		{
			BackClickedSignal.Dispatch();
		}

		public PopupElementView[] GetElements()
		{
			// Passing true includes inactive children, so elements of a hidden popup are found
			// too.
			return GetComponentsInChildren<PopupElementView>(true);
		}

		public PopupElementView GetElement(string elementName)
		{
			// Null when no element has that name; with duplicate names the first one found wins.
			return Array.Find(GetElements(), e => e.ElementName == elementName);
		}
	}
}
