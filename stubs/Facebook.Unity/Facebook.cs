// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the SDK initializes (on a later frame, as it loads), but there is no sign-in: a login
// ends on a later frame with an error and no access token, and the graph, share, app request and payment calls are
// refused the same way; app events are not sent.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
	public class AccessToken
	{
		// The signed-in user's token; there is no sign-in, so it stays null unless the game sets one.
		public static AccessToken CurrentAccessToken { get; set; }

		public string TokenString { get; private set; }

		public IEnumerable<string> Permissions { get; private set; }
	}

	public enum HttpMethod { GET, POST, DELETE }

	public enum OGActionType { SEND }

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}

	public interface ILoginResult : IResult
	{
		AccessToken AccessToken { get; }
	}

	public interface IGraphResult : IResult { }

	public interface IPayResult : IResult { }

	public interface IAppRequestResult : IResult { }

	public interface IShareResult : IResult
	{
		string PostId { get; }
	}

	public delegate void InitDelegate();

	public delegate void HideUnityDelegate(bool isUnityShown);

	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public static class FB
	{
		const string NOT_SIGNED_IN_ERROR = "Facebook sign-in is not available";

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		/// <summary>
		/// The settings and onHideUnity are ignored here, and onInitComplete is called on the next
		/// frame.
		/// </summary>
		public static void Init(string appId, bool cookie, bool logging, bool status, bool xfbml, bool frictionlessRequests,
			string authResponse, string javascriptSDKLocale, HideUnityDelegate onHideUnity, InitDelegate onInitComplete)
		{
			Later(() =>
			{
				IsInitialized = true;
				if (onInitComplete != null) onInitComplete();
			});
		}

		/// <summary>
		/// There is no check that Init has run, unlike the SDK, which throws when FB is used before
		/// FB.Init.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) { Refuse(callback); }

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) { Refuse(callback); }

		public static void LogOut() { AccessToken.CurrentAccessToken = null; }

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData) { Refuse(callback); }

		public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource,
			FacebookDelegate<IShareResult> callback) { Refuse(callback); }

		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds, int? maxRecipients,
			string data, string title, FacebookDelegate<IAppRequestResult> callback) { Refuse(callback); }

		public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data, string title,
			FacebookDelegate<IAppRequestResult> callback) { Refuse(callback); }

		public static void LogAppEvent(string logEvent, float? valueToSum, Dictionary<string, object> parameters) { }

		public static void LogPurchase(float logPurchase, string currency, Dictionary<string, object> parameters) { }

		public static class Canvas
		{
			public static void Pay(string product, string action, int quantity, int? quantityMin, int? quantityMax, string requestId, string pricepointId,
				string testCurrency, FacebookDelegate<IPayResult> callback) { Refuse(callback); }
		}

		// the SDK answers on a later frame
		static void Refuse<T>(FacebookDelegate<T> callback) where T : IResult
		{
			if (callback == null) return;
			Later(() => callback((T)(object)new RefusedResult()));
		}

		static void Later(Action deliver)
		{
			var go = new GameObject("[Facebook]");
			UnityEngine.Object.DontDestroyOnLoad(go);
			go.AddComponent<Answer>().StartCoroutine(AnswerNextFrame(go, deliver));
		}

		static IEnumerator AnswerNextFrame(GameObject answer, Action deliver)
		{
			yield return null;
			UnityEngine.Object.Destroy(answer);
			deliver();
		}

		sealed class Answer : MonoBehaviour { }

		sealed class RefusedResult : ILoginResult, IGraphResult, IPayResult, IAppRequestResult, IShareResult
		{
			public string Error { get { return NOT_SIGNED_IN_ERROR; } }
			public string RawResult { get { return ""; } }
			public bool Cancelled { get { return false; } }
			public AccessToken AccessToken { get { return null; } }
			public string PostId { get { return null; } }
		}
	}
}
