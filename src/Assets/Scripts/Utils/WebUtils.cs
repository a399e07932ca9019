/*
 * Loads a URL with Unity's WWW inside a coroutine on a shared helper GameObject and reports the
 * outcome as an RSG promise, or through Get as a WebResponse callback. LoadAsset turns the timeout
 * into an absolute deadline and passes it with the promise to LoadCoroutine. LoadCoroutine polls
 * once per frame until the download finishes, reports an error or passes the deadline. A timeout
 * or an error rejects the promise, and a finished download resolves it.
 */
using RSG;
using System;
using System.Collections;
using BoardKings.Utils.Web;
using MideRel.Utils;
using UnityEngine;

namespace BoardKings.Utils
{
    public static class WebUtils
    {
        private const string TIMED_OUT_ERROR = "Timed out";
        private const string NO_CACHE_URL_FORMAT = "{0}?{1}";
        private const long SUCCESS_RESPONSE_CODE = 200;

        public static IPromise<WWW> LoadAsset(string url, float timeoutSeconds, bool noCache = true)
        {
            var promise = new Promise<WWW>();

            // The deadline is absolute game time, so the coroutine only has to compare it with
            // Time.time each frame. Time.time is scaled time, so a time scale of zero also holds
            // the timeout.
            var timeout = Time.time + timeoutSeconds;
            JBMonoHelper.HelperGameObject.StartCoroutine(LoadCoroutine(url, timeout, promise, noCache));

            return promise;
        }

        public static IPromise<WWW> LoadAssetObsolete(this string url, float timeoutSeconds, bool noCache = true)
        {
            return LoadAsset(url, timeoutSeconds, noCache);
        }

        /// <summary>
        /// Requests the text at the url and hands the outcome to the callback.
        /// </summary>
        public static void Get(string url, float timeoutSeconds, Action<WebResponse<string>> onResponse)
        {
            // Passes noCache as false, so the URL is requested unchanged. Success is always
            // reported with the fixed code 200. Any rejection, including the timeout, becomes a
            // failed response with code 0 and the exception message.
            LoadAsset(url, timeoutSeconds, false)
                .Then(www => onResponse(new WebResponse<string>(true, www.text, SUCCESS_RESPONSE_CODE, null)))
                .Catch(ex => onResponse(new WebResponse<string>(false, null, 0, ex.Message)));
        }

        private static IEnumerator LoadCoroutine(string url, float timeout, Promise<WWW> promise, bool noCache = true)
        {
            // With noCache, the current local time as an OLE Automation date (a double such as
            // 43831.5) is appended after a '?', which gives each call its own query string.
            var targetUrl = noCache ? string.Format(NO_CACHE_URL_FORMAT, url, DateTime.Now.ToOADate()) : url;

            using (var www = new WWW(targetUrl))
            {
                var didTimeOut = false;
                // Ends on whichever comes first: done, error text or deadline. didTimeOut is set
                // before the yield, so one more frame passes after the deadline before the loop
                // exits.
                while (!www.isDone && string.IsNullOrEmpty(www.error) && !didTimeOut)
                {
                    didTimeOut = Time.time > timeout;
                    yield return null;
                }

                // Timeout is checked before error text, so a request that has both is reported as
                // "Timed out".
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

                // The using block disposes the WWW as soon as the coroutine leaves it, right after
                // Resolve. Callers should read its data inside their resolve handlers.
                if (www.isDone)
                {
                    promise.Resolve(www);
                }
            }
        }
    }
}
