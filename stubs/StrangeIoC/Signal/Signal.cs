// Replaces StrangeIoC (strange.extensions.signal.api/impl): signals with zero to four arguments; typed listeners run in order, then the base listeners (the command binder's);
// an exception that escapes a listener is logged with its stack, and the other listeners still run.
using System;
using System.Collections.Generic;
using strange.extensions.signal.api;

namespace strange.extensions.signal.api
{
	public interface IBaseSignal
	{
		void AddListener(Action<IBaseSignal, object[]> callback);
		void RemoveListener(Action<IBaseSignal, object[]> callback);
		List<Type> GetTypes();
	}
}

namespace strange.extensions.signal.impl
{
	public interface ISignal : IBaseSignal { }

	public class BaseSignal : IBaseSignal
	{
		class Entry { public Delegate d; public bool once; }
		readonly List<Entry> typed = new List<Entry>();
		readonly List<Entry> based = new List<Entry>();

		public void AddListener(Action<IBaseSignal, object[]> callback) { Add(based, callback, false); }
		public void RemoveListener(Action<IBaseSignal, object[]> callback) { Remove(based, callback); }
		public virtual List<Type> GetTypes() { return new List<Type>(); }

		protected void AddTyped(Delegate d, bool once) { Add(typed, d, once); }
		protected void RemoveTyped(Delegate d) { Remove(typed, d); }
		protected void RemoveAllTyped() { typed.Clear(); }

		static void Add(List<Entry> list, Delegate d, bool once)
		{
			if (d == null) return;
			foreach (var e in list) if (e.d.Equals(d)) { e.once &= once; return; }
			list.Add(new Entry { d = d, once = once });
		}

		static void Remove(List<Entry> list, Delegate d)
		{
			for (int i = 0; i < list.Count; i++) if (list[i].d.Equals(d)) { list.RemoveAt(i); return; }
		}

		protected void Fire(object[] args, Action<Delegate> call)
		{
			foreach (var e in typed.ToArray())
			{
				// A listener removed by an earlier one during this dispatch is skipped here;
				// StrangeIoC invokes a delegate whose invocation list is fixed when the call
				// starts, so there the removed listener still runs.
				if (!typed.Contains(e)) continue;
				if (e.once) typed.Remove(e);
				// StrangeIoC invokes its listeners without a catch, so an exception stops that
				// dispatch and reaches the caller; here it is logged and the loop goes on.
				try { call(e.d); }
				catch (Exception ex) { UnityEngine.Debug.LogException(ex); }
			}
			foreach (var e in based.ToArray())
			{
				if (!based.Contains(e)) continue;
				if (e.once) based.Remove(e);
				((Action<IBaseSignal, object[]>)e.d)(this, args);
			}
		}
	}

	public class Signal : BaseSignal, ISignal
	{
		public void AddListener(Action callback) { AddTyped(callback, false); }
		public void AddOnce(Action callback) { AddTyped(callback, true); }
		public void RemoveListener(Action callback) { RemoveTyped(callback); }
		public void RemoveAllListeners() { RemoveAllTyped(); }
		public void Dispatch() { Fire(new object[0], d => ((Action)d)()); }
	}

	public class Signal<T> : BaseSignal, ISignal
	{
		public void AddListener(Action<T> callback) { AddTyped(callback, false); }
		public void AddOnce(Action<T> callback) { AddTyped(callback, true); }
		public void RemoveListener(Action<T> callback) { RemoveTyped(callback); }
		public void RemoveAllListeners() { RemoveAllTyped(); }
		public override List<Type> GetTypes() { return new List<Type> { typeof(T) }; }
		public void Dispatch(T t) { Fire(new object[] { t }, d => ((Action<T>)d)(t)); }
	}

	public class Signal<T, U> : BaseSignal, ISignal
	{
		public void AddListener(Action<T, U> callback) { AddTyped(callback, false); }
		public void AddOnce(Action<T, U> callback) { AddTyped(callback, true); }
		public void RemoveListener(Action<T, U> callback) { RemoveTyped(callback); }
		public void RemoveAllListeners() { RemoveAllTyped(); }
		public override List<Type> GetTypes() { return new List<Type> { typeof(T), typeof(U) }; }
		public void Dispatch(T t, U u) { Fire(new object[] { t, u }, d => ((Action<T, U>)d)(t, u)); }
	}

	public class Signal<T, U, V> : BaseSignal, ISignal
	{
		public void AddListener(Action<T, U, V> callback) { AddTyped(callback, false); }
		public void AddOnce(Action<T, U, V> callback) { AddTyped(callback, true); }
		public void RemoveListener(Action<T, U, V> callback) { RemoveTyped(callback); }
		public void RemoveAllListeners() { RemoveAllTyped(); }
		public override List<Type> GetTypes() { return new List<Type> { typeof(T), typeof(U), typeof(V) }; }
		public void Dispatch(T t, U u, V v) { Fire(new object[] { t, u, v }, d => ((Action<T, U, V>)d)(t, u, v)); }
	}

	public class Signal<T, U, V, W> : BaseSignal, ISignal
	{
		public void AddListener(Action<T, U, V, W> callback) { AddTyped(callback, false); }
		public void AddOnce(Action<T, U, V, W> callback) { AddTyped(callback, true); }
		public void RemoveListener(Action<T, U, V, W> callback) { RemoveTyped(callback); }
		public void RemoveAllListeners() { RemoveAllTyped(); }
		public override List<Type> GetTypes() { return new List<Type> { typeof(T), typeof(U), typeof(V), typeof(W) }; }
		public void Dispatch(T t, U u, V v, W w) { Fire(new object[] { t, u, v, w }, d => ((Action<T, U, V, W>)d)(t, u, v, w)); }
	}
}
