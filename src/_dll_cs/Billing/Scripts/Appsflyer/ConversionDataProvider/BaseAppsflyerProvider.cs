/*
 * Shared base for real AppsFlyer providers: it keeps the debug flag, app name and developer key
 * for subclasses, forwards tracking calls and the id lookup to the SDK, and turns the callback
 * component's conversion events into ResponseReceived. Register must be called with that component
 * before a subclass requests data, or the reply is never seen.
 */
using MideRel.Extensions;
using MideRel.Logs;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MideRel.Appsflyer.ConversionDataProvider
{
	public abstract class BaseAppsflyerProvider 
		: IAppsFlyerProvider
	{
		public event Action<AppsflyerConversionData> ResponseReceived;

		protected readonly bool IsDebug;
		protected readonly string AppflyerAppName;
		protected readonly string AppsflyerDeveloperKey;

		public BaseAppsflyerProvider(bool isDebug, string appflyerAppName, string appsflyerDeveloperKey)
		{
			IsDebug = isDebug;
			AppflyerAppName = appflyerAppName;
			AppsflyerDeveloperKey = appsflyerDeveloperKey;
		}

		public abstract void RequestConversionData();

		public void Register(AppsFlyerTrackerCallbacks appsflyerTrackerCallbacks)
		{
			appsflyerTrackerCallbacks.ConversionDataReceived += OnReceiveConversionData;
			appsflyerTrackerCallbacks.ConversionDataReceiveError += OnReceiveConversionDataError;
		}

		/// <summary>
		/// Removes the same two handlers, so it must get the same component that was registered.
		/// </summary>
		public void Unregister(AppsFlyerTrackerCallbacks appsflyerTrackerCallbacks)
		{
			appsflyerTrackerCallbacks.ConversionDataReceived -= OnReceiveConversionData;
			appsflyerTrackerCallbacks.ConversionDataReceiveError -= OnReceiveConversionDataError;
		}

		public string GetAppsFlyerId()
		{
			return AppsFlyer.getAppsFlyerId();
		}

		/// <summary>
		/// A null eventData is swapped for an empty dictionary, so the SDK always receives a
		/// dictionary.
		/// </summary>
		public void TrackRichEvent(string eventName, Dictionary<string, string> eventData = null)
		{
			if(eventData == null)
			{
				eventData = new Dictionary<string, string>();
			}
			AppsFlyer.trackRichEvent(eventName, eventData);
		}

		public void TrackEvent(string eventName, string eventValue)
		{
			AppsFlyer.trackEvent(eventName, eventValue);
		}
		
		private void OnReceiveConversionData(string rawConversionData)
		{
			// With no subscriber the reply is dropped; success replies carry a null Error and
			// error replies a null RawConversionData, so IsError tells them apart.
			if (ResponseReceived == null)
			{
				return;
			}
			var response = new AppsflyerConversionData
			{
				RawConversionData = rawConversionData,
				Error = null
			};

			ResponseReceived(response);
		}
		
		private void OnReceiveConversionDataError(string error)
		{
			if (ResponseReceived == null)
			{ 
				return;
			}

			var errorResponse = new AppsflyerConversionData
			{
				RawConversionData = null,
				Error = error
			};

			ResponseReceived(errorResponse);
		}
	}
}
