/*
 * Initialize wires the provider once: it creates the callbacks object the provider registers,
 * subscribes to its response event, reads the id and at once asks for conversion data.
 * ProcessConversionData hands the data over immediately if it has already arrived; otherwise the
 * callback is queued on a multicast delegate that OnConversionDataReceived empties and fires. The
 * tracking calls pass straight through to the provider.
 */
using System;
using System.Collections.Generic;
using MideRel.Appsflyer.ConversionDataProvider;
using MideRel.Extensions;
using UnityEngine;

namespace MideRel.Appsflyer
{
	/// <summary>
	/// Attribution through AppsFlyer: asks its provider for the install's conversion data, hands it to whoever waits for it, and tracks events.
	/// </summary>
	public class AppsflyerManager : IAppsflyerManager
	{
		private const string TRACKER_CALLBACKS_OBJECT_NAME = "AppsFlyerTrackerCallbacks";

		private readonly IAppsFlyerProvider _provider;
		private AppsflyerConversionData _conversionData;
		private Action<AppsflyerConversionData> _conversionDataCallbacks;

		public AppsflyerManager(IAppsFlyerProvider provider)
		{
			_provider = provider;
		}

		public string AppsflyerId { get; private set; }

		public bool IsInitialized { get; private set; }

		public void Initialize()
		{
			// The guard keeps a second call from adding another callbacks object and a second
			// ResponseReceived subscription, which would make each response run
			// OnConversionDataReceived twice.
			if (IsInitialized)
			{
				return;
			}

			// The SDK answers through a scene object of this name.
			var trackerCallbacks = new GameObject(TRACKER_CALLBACKS_OBJECT_NAME).AddComponent<AppsFlyerTrackerCallbacks>();
			_provider.Register(trackerCallbacks);
			_provider.ResponseReceived += OnConversionDataReceived;
			AppsflyerId = _provider.GetAppsFlyerId();
			IsInitialized = true;

			SendConversionDataRequest();
		}

		public void SendConversionDataRequest()
		{
			_provider.RequestConversionData();
		}

		public void ProcessConversionData(Action<AppsflyerConversionData> callback)
		{
			if (_conversionData != null)
			{
				callback.SafeInvoke(_conversionData);
				return;
			}

			_conversionDataCallbacks += callback;
		}

		public void TrackRichEvent(string eventName, Dictionary<string, string> eventData = null)
		{
			_provider.TrackRichEvent(eventName, eventData);
		}

		public void TrackEvent(string eventName, string eventValue)
		{
			_provider.TrackEvent(eventName, eventValue);
		}

		private void OnConversionDataReceived(AppsflyerConversionData conversionData)
		{
			_conversionData = conversionData;
			// Clearing the queue before invoking it means each queued callback fires once. A later
			// response replaces the stored data but finds the queue empty. Callers arriving after
			// the first response read _conversionData directly.
			Action<AppsflyerConversionData> callbacks = _conversionDataCallbacks;
			_conversionDataCallbacks = null;
			callbacks.SafeInvoke(conversionData);
		}
	}
}
