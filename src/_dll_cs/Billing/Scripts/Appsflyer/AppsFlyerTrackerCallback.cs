/*
 * Unity component that receives AppsFlyer SDK callbacks by method name and re-raises each one as a
 * C# event, so other code subscribes instead of being called by the SDK. The Android provider
 * passes "AppsFlyerTrackerCallbacks" and these method names as strings, so renaming them breaks
 * delivery.
 */
using System;
using UnityEngine;

using MideRel.Extensions;

public class AppsFlyerTrackerCallbacks : MonoBehaviour
{
	public event Action TrackerBecameReady;
	public event Action<string> ConversionDataReceived;
	public event Action<string> ConversionDataReceiveError;
	public event Action<string> DataValidationFinished;
	public event Action<string> DataValidationFinishedWithError;
	public event Action<string> AppOpenAttributionSucceeded;
	public event Action<string> AppOpenAttributionFailed;
	public event Action InAppBillingSucceeded;
	public event Action<string> InAppBillingFailed;

	void Start() 
	{
		// Kept across scene loads so callbacks still find it; TrackerBecameReady fires once in
		// Start, so subscribers attached after Start miss it.
		DontDestroyOnLoad(gameObject);
		TrackerBecameReady.SafeInvoke();
	}

	public void didReceiveConversionData( string conversionData )
	{
		ConversionDataReceived.SafeInvoke( conversionData );
	}

	public void didReceiveConversionDataWithError( string error )
	{
		ConversionDataReceiveError.SafeInvoke( error );
	}

	public void didFinishValidateReceipt( string validateResult )
	{
		DataValidationFinished.SafeInvoke( validateResult );
	}

	public void didFinishValidateReceiptWithError( string error )
	{
		DataValidationFinishedWithError.SafeInvoke( error );
	}

	public void onAppOpenAttribution( string validateResult )
	{
		AppOpenAttributionSucceeded.SafeInvoke( validateResult );
	}

	public void onAppOpenAttributionFailure( string error )
	{
		AppOpenAttributionFailed.SafeInvoke( error );
	}

	public void onInAppBillingSuccess()
	{
		InAppBillingSucceeded.SafeInvoke();
	}

	public void onInAppBillingFailure( string error )
	{
		InAppBillingFailed.SafeInvoke( error );
	}
}
