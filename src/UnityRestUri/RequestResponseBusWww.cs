/*
 * Wraps a Unity WWW request behind IRequestResponseBus; the request is created in the constructor,
 * and its text, error and done state are read straight through.
 */
using System.Collections.Generic;
using MideRel.ServerComms.Interfaces;
using UnityEngine;

namespace MideRel.ServerComms.GameServerComms
{
	public class RequestResponseBusWww : IRequestResponseBus
	{
		readonly WWW _www;

		public RequestResponseBusWww(string url, byte[] postData, Dictionary<string, string> headers)
		{
			_www = new WWW(url, postData, headers);
		}

		public string Text
		{
			get { return _www.text; }
		}

		public string Error
		{
			get { return _www.error; }
		}

		public bool IsDone
		{
			get { return _www.isDone; }
		}

		/// <summary>
		/// Disposes the wrapped WWW, so nothing should be read from this object afterwards.
		/// </summary>
		public void Dispose()
		{
			_www.Dispose();
		}
	}
}
