// Replaces StrangeIoC (strange.extensions.promise.api/impl): promises that call their listeners when dispatched or failed, at once if already settled.
using System;
using System.Collections.Generic;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;

namespace strange.extensions.promise.api
{
	public interface IBasePromise
	{
		BasePromise.PromiseState State { get; }
		void ReportFail(Exception ex);
		void ReportProgress(float progress);
		IBasePromise Fail(Action<Exception> listener);
		IBasePromise Progress(Action<float> listener);
		IBasePromise Finally(Action listener);
	}

	public interface IPromise : IBasePromise
	{
		void Dispatch();
		IPromise Then(Action listener);
	}

	public interface IPromise<T> : IBasePromise
	{
		void Dispatch(T t);
		IPromise<T> Then(Action<T> listener);
	}
}

namespace strange.extensions.promise.impl
{
	/// <summary>
	/// No listener removal here, unlike StrangeIoC's RemoveAllListeners and the like.
	/// </summary>
	public abstract class BasePromise : IBasePromise
	{
		public enum PromiseState { Fulfilled, Failed, Pending }

		public PromiseState State { get; private set; } = PromiseState.Pending;
		Exception error;
		readonly List<Action<Exception>> fails = new List<Action<Exception>>();
		readonly List<Action<float>> progresses = new List<Action<float>>();
		readonly List<Action> finals = new List<Action>();

		protected abstract void CallThen();

		protected void Resolve()
		{
			if (State != PromiseState.Pending) return;
			State = PromiseState.Fulfilled;
			CallThen();
			Settle();
		}

		public void ReportFail(Exception ex)
		{
			if (State != PromiseState.Pending) return;
			State = PromiseState.Failed;
			error = ex;
			foreach (var l in fails.ToArray()) l(ex);
			Settle();
		}

		void Settle()
		{
			foreach (var l in finals.ToArray()) l();
			fails.Clear(); progresses.Clear(); finals.Clear();
		}

		public void ReportProgress(float progress)
		{
			foreach (var l in progresses.ToArray()) l(progress);
		}

		public IBasePromise Fail(Action<Exception> listener)
		{
			if (State == PromiseState.Failed) listener(error);
			else if (State == PromiseState.Pending) fails.Add(listener);
			return this;
		}

		public IBasePromise Progress(Action<float> listener)
		{
			if (State == PromiseState.Pending) progresses.Add(listener);
			return this;
		}

		public IBasePromise Finally(Action listener)
		{
			if (State != PromiseState.Pending) listener();
			else finals.Add(listener);
			return this;
		}
	}

	public class Promise : BasePromise, IPromise
	{
		readonly List<Action> thens = new List<Action>();

		public void Dispatch() { Resolve(); }

		public IPromise Then(Action listener)
		{
			if (State == PromiseState.Fulfilled) listener();
			else if (State == PromiseState.Pending) thens.Add(listener);
			return this;
		}

		protected override void CallThen()
		{
			foreach (var l in thens.ToArray()) l();
			thens.Clear();
		}
	}

	/// <summary>
	/// One type argument only, whereas StrangeIoC also has promises with two to four.
	/// </summary>
	public class Promise<T> : BasePromise, IPromise<T>
	{
		readonly List<Action<T>> thens = new List<Action<T>>();
		T value;

		public void Dispatch(T t) { if (State == PromiseState.Pending) value = t; Resolve(); }

		public IPromise<T> Then(Action<T> listener)
		{
			if (State == PromiseState.Fulfilled) listener(value);
			else if (State == PromiseState.Pending) thens.Add(listener);
			return this;
		}

		protected override void CallThen()
		{
			foreach (var l in thens.ToArray()) l(value);
			thens.Clear();
		}
	}
}
