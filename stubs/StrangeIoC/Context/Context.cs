// Replaces StrangeIoC (strange.extensions.context.api/impl): ContextView, Context/CrossContext/MVCSContext with their startup sequence, firstContext and cross-context bindings.
using System.Collections.Generic;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.context.api
{
	public interface IContext
	{
		IContext Start();
		void Launch();
		void OnRemove();
	}

	public interface ICrossContextCapable
	{
		IInjectionBinder injectionBinder { get; set; }
	}
}

namespace strange.extensions.context.impl
{
	public class ContextView : MonoBehaviour
	{
		public IContext context;

		protected virtual void OnDestroy() { if (context != null) context.OnRemove(); context = null; }
	}

	// Start(): addCoreComponents, instantiateCoreComponents, mapBindings, postBindings, then the views that waited, then Launch.
	public class Context : IContext
	{
		public static IContext firstContext;
		static readonly List<Context> contexts = new List<Context>();
		static readonly List<View> waiting = new List<View>();

		public object contextView;
		bool ready;

		public Context(object view)
		{
			contextView = view;
			if (view is ContextView) ((ContextView)view).context = this;
			contexts.Add(this);
			if (firstContext == null) firstContext = this;
			Start();
		}

		// A fresh start for the host: no contexts, no views waiting for one, no cross-context bindings.
		public static void Reset()
		{
			firstContext = null;
			contexts.Clear();
			waiting.Clear();
			CrossContext.crossContextBinder = new InjectionBinder();
		}

		public virtual IContext Start()
		{
			addCoreComponents();
			instantiateCoreComponents();
			mapBindings();
			postBindings();
			ready = true;
			foreach (var v in waiting.ToArray())
				if (v == null) waiting.Remove(v);
				else if (ContextOf(v) == this) { waiting.Remove(v); Add(v, true); }
			Launch();
			return this;
		}

		protected virtual void addCoreComponents() { }
		protected virtual void instantiateCoreComponents() { }
		protected virtual void mapBindings() { }
		protected virtual void postBindings() { }
		public virtual void Launch() { }

		public virtual void OnRemove()
		{
			contexts.Remove(this);
			if (firstContext == this) firstContext = contexts.Count > 0 ? contexts[0] : null;
		}

		// The nearest ContextView's context up the view's parents; with none, the first context (only on the view's last try).
		static Context ContextOf(View v, bool finalTry = true)
		{
			for (var t = v.transform; t != null; t = t.parent)
			{
				var cv = t.GetComponent<ContextView>();
				if (cv != null) return cv.context as Context;
			}
			return finalTry ? firstContext as Context : null;
		}

		// A view tries on Awake with its parents, and again on Start (its last try), when it may have been placed in a context's hierarchy.
		internal static void Register(View v, bool finalTry)
		{
			var c = ContextOf(v, finalTry);
			if (c == null && !finalTry) return;
			if (c != null && c.ready) c.Add(v, false);
			else if (!waiting.Contains(v)) waiting.Add(v);
		}

		internal static void Unqueue(View v) { waiting.Remove(v); }

		void Add(View v, bool late)
		{
			v.registeredContext = this;
			Mediation(v, late ? MediationEvent.RegisteredLate : MediationEvent.Registered);
		}

		internal virtual void Mediation(View v, MediationEvent evt) { }
	}

	public class CrossContext : Context, ICrossContextCapable
	{
		internal static InjectionBinder crossContextBinder = new InjectionBinder();

		public IInjectionBinder injectionBinder { get; set; }

		public CrossContext(object view) : base(view) { }

		protected override void addCoreComponents()
		{
			base.addCoreComponents();
			if (injectionBinder == null) injectionBinder = new InjectionBinder { CrossContextBinder = crossContextBinder };
		}
	}

	// Core bindings: IInjectionBinder (this binder), ICommandBinder (SignalCommandBinder), IMediationBinder.
	public class MVCSContext : CrossContext
	{
		public ICommandBinder commandBinder { get; set; }
		public IMediationBinder mediationBinder { get; set; }

		public MVCSContext(MonoBehaviour view) : base(view) { }

		protected override void addCoreComponents()
		{
			base.addCoreComponents();
			injectionBinder.Bind<IInjectionBinder>().ToValue(injectionBinder);
			injectionBinder.Bind<ICommandBinder>().To<SignalCommandBinder>().ToSingleton();
			injectionBinder.Bind<IMediationBinder>().To<MediationBinder>().ToSingleton();
		}

		protected override void instantiateCoreComponents()
		{
			base.instantiateCoreComponents();
			commandBinder = injectionBinder.GetInstance<ICommandBinder>();
			mediationBinder = injectionBinder.GetInstance<IMediationBinder>();
		}

		internal override void Mediation(View v, MediationEvent evt) { ((MediationBinder)mediationBinder).Trigger(v, evt); }
	}
}
