/*
 * Base for events sent before and during login. It adds session, identity, error and environment
 * fields, and stamps each instance with a timestamp and the unscaled Unity time since start.
 */
using BoardKings.Analytics.Events;
using BoardKings.Analytics.Events.Preloading;
using MideRel.Analytics;
using BoardKings.Timing;
using Newtonsoft.Json;
using System.ComponentModel;
using UnityEngine;

namespace  BoardKings.Analytics.Events.Preloading
{
	public abstract class BaseBKPreloadAnalyticsEvent : BaseBKAnalyticsEvent
	{
		private const string DEFAULT_GAME_ID = "BK";


		public string Auth;
		[JsonProperty (PropertyName="SessionID")]
		public string SessionId;
		[DefaultValue (null)]
		public string FBID;
		[DefaultValue (null)]
		public string TPID;
		[DefaultValue (null)]
		public string ErrorCode;
		[DefaultValue (null)]
		public string ErrorMessage;
		public string GameId = DEFAULT_GAME_ID;

		/// <summary>
		/// Field initializers run when the event is constructed, so both values record when the
		/// event was created, not when it is sent.
		/// </summary>
		[DefaultValue (0)]
		public long TimeStamp = TimestampUtil.GetCurrentTimestampInTicks ();

		public float SinceStart = Time.unscaledTime;

		[DefaultValue (null)]
		public string Env;

		protected BaseBKPreloadAnalyticsEvent (string eventName) : base (eventName)
		{
		}
	}
}
