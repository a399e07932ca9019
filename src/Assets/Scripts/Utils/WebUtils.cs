using RSG;
using System;
using System.Collections;
using MideRel.Utils;
using UnityEngine;

namespace BoardKings.Utils
{
    public static class WebUtils
    {
        private const string TIMED_OUT_ERROR = "Timed out";
        private const string NO_CACHE_URL_FORMAT = "{0}?{1}";

        public static IPromise<WWW> LoadAsset(string url, float timeoutSeconds, bool noCache = true)
        {
            var promise = new Promise<WWW>();

            var timeout = Time.time + timeoutSeconds;
            JBMonoHelper.HelperGameObject.StartCoroutine(LoadCoroutine(url, timeout, promise, noCache));

            return promise;
        }

        private static IEnumerator LoadCoroutine(string url, float timeout, Promise<WWW> promise, bool noCache = true)
        {
            var targetUrl = noCache ? string.Format(NO_CACHE_URL_FORMAT, url, DateTime.Now.ToOADate()) : url;

            using (var www = new WWW(targetUrl))
            {
                var didTimeOut = false;
                while (!www.isDone && string.IsNullOrEmpty(www.error) && !didTimeOut)
                {
                    didTimeOut = Time.time > timeout;
                    yield return null;
                }

                if (didTimeOut)
                {
                    promise.Reject(new Exception(TIMED_OUT_ERROR));
                    yield break;
                }

                if (!string.IsNullOrEmpty(www.error))
                {
                    promise.Reject(new Exception(www.error));
                    yield break;
                }

                if (www.isDone)
                {
                    promise.Resolve(www);
                }
            }
        }
    }
}
