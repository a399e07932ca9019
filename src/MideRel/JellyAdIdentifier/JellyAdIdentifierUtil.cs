/*
 * Reads the device's advertising ID through Unity's Java bridge on Android and keeps it in a
 * static field, so later calls skip the Java calls; any failure is logged and gives an empty
 * string.
 */
using System;
using MideRel.Logs;
using UnityEngine;

namespace MideRel.JellyAdIdentifier
{
    public static class JellyAdIdentifierUtil
    {
        // guide: https://support.google.com/googleplay/android-developer/answer/6048248?hl=en
        private const string ANDROID_ID_ERROR = "Unable to fetch advertising ID {0}";
        private static string _adIdentifier;

        public static string GetAdvertisingIdentifier()
        {
            // An empty result is not treated as cached, so a failed lookup is retried on the next
            // call.
            if (!string.IsNullOrEmpty(_adIdentifier))
            {
                return _adIdentifier;
            }
            _adIdentifier = GetAndroidAdvertisingId();
            return _adIdentifier;
        }

        private static string GetAndroidAdvertisingId()
        {
            string androidId;
            try
            {
                // Gets the current activity from UnityPlayer, passes it to
                // AdvertisingIdClient.getAdvertisingIdInfo, then reads getId from the returned
                // info object.
                AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject unityActivity = unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");
                AndroidJavaClass advertisingClass = new AndroidJavaClass(
                    "com.google.android.gms.ads.identifier.AdvertisingIdClient");
                AndroidJavaObject advertisingInfo = advertisingClass.CallStatic<AndroidJavaObject>(
                    "getAdvertisingIdInfo", unityActivity);
                androidId = advertisingInfo.Call<string>("getId");
            }
            catch (Exception e)
            {
                JellyLogger.Log(ANDROID_ID_ERROR, LogLevelType.Error, e.Message);

                androidId = string.Empty;
            }

            return androidId;
        }
    }
}
