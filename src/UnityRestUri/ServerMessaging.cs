/*
 * Typed message hub: listeners register for a payload type, and Raise calls every listener
 * registered for that type with the Response. Each listener is stored as its delegate's target
 * object and MethodInfo rather than as the delegate, so registration and removal compare target
 * and method. Registering the same pair twice adds it only once. Lists are kept per type in a
 * dictionary and created on the first Register for that type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using MideRel.Extensions;
using MideRel.ServerComms.Interfaces;
using MideRel.Utils;

namespace MideRel.ServerComms.GameServerComms
{
	public class ServerMessaging : IServerMessaging
	{
		class CallerInfo
		{
			public CallerInfo(object target, MethodInfo methodInfo)
			{
				Target = target;
				MethodInfo = methodInfo;
			}

			public object Target { get; private set; }
			public MethodInfo MethodInfo { get; private set; }

			/// <summary>
			/// Returns false whenever this entry has no MethodInfo; otherwise targets compare with
			/// object.Equals, which also treats the null targets of two static methods as equal.
			/// </summary>
			public bool IsEqualTo(CallerInfo callerInfo)
			{
				if (MethodInfo == null)
				{
					return false;
				}

				bool isSameTarget = object.Equals(this.Target, callerInfo.Target);
				bool isSameMethodInfo = this.MethodInfo.Equals(callerInfo.MethodInfo);

				return isSameTarget && isSameMethodInfo;
			}
		}

		readonly IDictionary<Type, IList<CallerInfo>> _listenersDictionary =
			new Dictionary<Type, IList<CallerInfo>>();

		/// <summary>
		/// Returns 0 for a type that was never registered or whose list was emptied by Unregister.
		/// </summary>
		public int ListenersCountByType(Type type)
		{
			IList<CallerInfo> listeners = GetListenersListByType(type);

			return listeners.IsNullOrEmpty() ? 0 : listeners.Count;
		}

		public void Register<TResponse>(Action<Response<TResponse>> listenerMethod)
		{
			ArgumentValidator.AssertNotNull(listenerMethod, "listenerMethod");

			var listeners = GetOrAddListenersList(typeof(TResponse));
			var calleeInfo = new CallerInfo(listenerMethod.Target, listenerMethod.Method);

			var listener = FindCallerInfo(listeners, calleeInfo);
			if (listener == null)
			{
				listeners.Add(calleeInfo);
			}
		}

		IList<CallerInfo> GetOrAddListenersList(Type responseType)
		{
			IList<CallerInfo> list;
			if (_listenersDictionary.ContainsKey(responseType))
			{
				list = _listenersDictionary[responseType];
			}
			else
			{
				list = new List<CallerInfo>();
				_listenersDictionary.Add(responseType, list);
			}
			return list;
		}

		public void Unregister<TResponse>(Action<Response<TResponse>> listenerMethod)
		{
			Type responseType = typeof(TResponse);
			IList<CallerInfo> listeners = GetListenersListByType(responseType);

			// Nothing can be removed when the type was never registered or has no listeners left.
			if (listeners.IsNullOrEmpty())
			{
				return;
			}

			var calleeInfo = new CallerInfo(listenerMethod.Target, listenerMethod.Method);

			var listener = FindCallerInfo(listeners, calleeInfo);
			if (listener != null)
			{
				listeners.Remove(listener);
			}
		}

		CallerInfo FindCallerInfo(IList<CallerInfo> listenersList, CallerInfo listenerCallerInfo)
		{
			CallerInfo listener = null;
			foreach (var callerInfo in listenersList)
			{
				if (callerInfo.IsEqualTo(listenerCallerInfo))
				{
					listener = callerInfo;
					break;
				}
			}
			return listener;
		}

		public void Raise<TResponse>(Response<TResponse> response)
		{
			var key = typeof(TResponse);
			IList<CallerInfo> listeners = GetListenersListByType(key);

			if (listeners.IsNullOrEmpty())
			{
				return;
			}

			// Iterates a copy, so a listener may Register or Unregister during the call without
			// breaking the loop. An exception from a listener reaches the caller wrapped in
			// TargetInvocationException and skips the remaining listeners.
			foreach (var callerInfo in new List<CallerInfo>(listeners))
			{
				callerInfo.MethodInfo.Invoke(callerInfo.Target, new object[] { response });
			}
		}

		/// <summary>
		/// Returns null rather than an empty list for unknown types; callers check the result with
		/// IsNullOrEmpty.
		/// </summary>
		IList<CallerInfo> GetListenersListByType(Type responseType)
		{
			IList<CallerInfo> list = null;

			if (_listenersDictionary.ContainsKey(responseType))
			{
				list = _listenersDictionary[responseType];
			}

			return list;
		}
	}
}
