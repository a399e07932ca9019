/*
 * Routes each application back press to the newest still-valid registered handler. Entries are
 * keyed objects kept in registration order. A back event scans from the end, drops entries with
 * null keys or inactive MonoBehaviour keys, and runs only the first live one. The manager itself
 * is the oldest, permanent entry, and it shows the exit popup once loading has completed.
 */
using System;
using System.Collections.Generic;
using BoardKings.Game;
using BoardKings.GUI.Popup;
using BoardKings.GUI.Popup.Signals;
using BoardKings.Utils.StrangeIoc.ApplicationLifecycle.Signals;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.Back
{
	public class BackManager: IBackManager
	{
		private bool _defaultReady;

		#region IBackManager implementation
		private class BackRegistrationData
		{
			public Action BackAction;
			public bool Once;
			public object Key;
		}

		[Inject]
		public ApplicationBackSignal ApplicationBackSignal{ get; private set; }

		[Inject]
		public ShowPopupSignal ShowPopupSignal{ get; set; }

		[Inject]
		public IBKLoadingService LoadingService{ get; private set; }

		private List<BackRegistrationData> _backList = new List<BackRegistrationData> ();

		[PostConstruct]
		public void PostConstruct()
		{
			ApplicationBackSignal.AddListener(HandleBackEvent);
			LoadingService.ProgressComplete+=ReadyToPopExit;
			// This entry sits at index 0 and is not one-shot, so this fallback runs only when no
			// newer handler is live.
			RegisterBack(this,OnDefaultBack,false);
		}

		public void RegisterBack(object key, Action backAction, bool once = true)
		{
			// Null keys and keys already registered are ignored, so each key holds at most one
			// handler.
			if(key == null || _backList.Find(reg => reg.Key == key) != null)
			{
				return;
			}
		
			_backList.Add(new BackRegistrationData
			{
				BackAction = backAction, Key = key, Once = once
			});
		}

		public void UnregisterBack(object key)
		{
			for(int i = 0; i < _backList.Count; i++)
			{
				if(_backList[i].Key == key)
				{
					_backList.RemoveAt(i);
					return;
				}
			}
		}
			
		#endregion

		private void HandleBackEvent()
		{
			int backsCount = _backList.Count;

			for(int i = backsCount - 1; i >= 0; i--)
			{
				BackRegistrationData backData = _backList[i];
				if(backData == null || backData.Key == null)
				{
					_backList.RemoveAt(i);
					continue;
				}
				MonoBehaviour behaviour = backData.Key as MonoBehaviour;
				if(behaviour != null && !behaviour.isActiveAndEnabled)
				{
					_backList.RemoveAt(i);
					continue;
				}

				Action backAction = backData.BackAction;

				// The entry is removed before the action is invoked, so the action may register
				// the same key again.
				if(backData.Once)
				{
					_backList.RemoveAt(i);
				}
				backAction.SafeInvoke();
				return;
			}

			return;
		}


		private void ReadyToPopExit()
		{
			_defaultReady = true;
		}

		private void OnDefaultBack()
		{
			// Before the loading service fires ProgressComplete, back presses that reach the
			// fallback do nothing.
			if(_defaultReady)
				ShowPopupSignal.Dispatch(new ShowPopupData(PopupType.Exit,null,PopupPriorityType.Critical));
		}
	}
}
