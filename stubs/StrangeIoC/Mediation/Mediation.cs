// Replaces StrangeIoC (strange.extensions.mediation.api/impl): views register with their context on Awake and get their mediators (injected with the view, OnRegister, OnEnabled/OnDisabled, OnRemove).
using System;
using System.Collections.Generic;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace strange.extensions.mediation.api
{
	public interface IMediationBinding
	{
		IMediationBinding To<T>();
		IMediationBinding ToAbstraction<T>();
	}

	public interface IMediationBinder
	{
		IMediationBinding Bind<T>();
	}
}

namespace strange.extensions.mediation.impl
{
	/// <summary>
	/// Always registers itself; StrangeIoC's View also has autoRegisterWithContext and
	/// requiresContext to switch that off or to demand a context.
	/// </summary>
	public class View : MonoBehaviour
	{
		internal Context registeredContext;
		internal bool registeredWithContext { get { return registeredContext != null; } }

		protected virtual void Awake() { if (!registeredWithContext) Context.Register(this, false); }
		protected virtual void Start() { if (!registeredWithContext) Context.Register(this, true); }
		protected virtual void OnEnable() { if (registeredContext != null) registeredContext.Mediation(this, MediationEvent.Enabled); }
		protected virtual void OnDisable() { if (registeredContext != null) registeredContext.Mediation(this, MediationEvent.Disabled); }
		protected virtual void OnDestroy()
		{
			Context.Unqueue(this);
			if (registeredContext != null) registeredContext.Mediation(this, MediationEvent.Removed);
			registeredContext = null;
		}
	}

	/// <summary>
	/// Empty here, unlike StrangeIoC's EventView, which carries an injected event dispatcher.
	/// </summary>
	public class EventView : View { }

	/// <summary>
	/// Lacks StrangeIoC's contextView, the context's GameObject that StrangeIoC injects into every
	/// Mediator.
	/// </summary>
	public class Mediator : MonoBehaviour
	{
		public virtual void PreRegister() { }
		public virtual void OnRegister() { }
		public virtual void OnRemove() { }
		public virtual void OnEnabled() { }
		public virtual void OnDisabled() { }
	}

	/// <summary>
	/// Empty here, unlike StrangeIoC's EventMediator, which gets the context's event dispatcher
	/// injected.
	/// </summary>
	public class EventMediator : Mediator { }

	internal enum MediationEvent { Registered, RegisteredLate, Enabled, Disabled, Removed }

	public class MediationBinding : IMediationBinding
	{
		internal Type abstraction;
		internal readonly List<Type> mediators = new List<Type>();

		internal MediationBinding() { }
		public IMediationBinding To<T>() { mediators.Add(typeof(T)); return this; }
		public IMediationBinding ToAbstraction<T>() { abstraction = typeof(T); return this; }
	}

	// Views are injected ([Inject], [PostConstruct]) when they register; [Deconstruct] runs when they go.
	public class MediationBinder : IMediationBinder
	{
		[Inject] public IInjectionBinder injectionBinder { get; set; }
		readonly Dictionary<Type, MediationBinding> bindings = new Dictionary<Type, MediationBinding>();
		readonly Dictionary<View, List<Mediator>> live = new Dictionary<View, List<Mediator>>(ReferenceEqualityComparer.Instance);

		public IMediationBinding Bind<T>()
		{
			MediationBinding b;
			if (!bindings.TryGetValue(typeof(T), out b)) bindings[typeof(T)] = b = new MediationBinding();
			return b;
		}

		internal void Trigger(View view, MediationEvent evt)
		{
			var injector = (Injector)injectionBinder.injector;
			List<Mediator> ms;
			switch (evt)
			{
				case MediationEvent.Registered:
				case MediationEvent.RegisteredLate:
					injector.Inject(view);
					MediationBinding b;
					if (!bindings.TryGetValue(view.GetType(), out b)) return;
					live[view] = ms = new List<Mediator>();
					var extra = new List<KeyValuePair<Type, object>> { new KeyValuePair<Type, object>(view.GetType(), view) };
					if (b.abstraction != null) extra.Add(new KeyValuePair<Type, object>(b.abstraction, view));
					foreach (var t in b.mediators)
					{
						var m = (Mediator)(view.GetComponent(t) ?? view.gameObject.AddComponent(t));
						ms.Add(m);
						injector.Inject(m, extra);
						m.PreRegister();
						m.OnRegister();
						if (evt == MediationEvent.RegisteredLate && view.isActiveAndEnabled) m.OnEnabled();
					}
					break;
				case MediationEvent.Enabled:
					if (live.TryGetValue(view, out ms)) foreach (var m in ms.ToArray()) m.OnEnabled();
					break;
				case MediationEvent.Disabled:
					if (live.TryGetValue(view, out ms)) foreach (var m in ms.ToArray()) m.OnDisabled();
					break;
				case MediationEvent.Removed:
					if (live.TryGetValue(view, out ms))
					{
						live.Remove(view);
						foreach (var m in ms)
						{
							m.OnRemove();
							injector.Uninject(m);
							if (m != null) UnityEngine.Object.Destroy(m);
						}
					}
					injector.Uninject(view);
					break;
			}
		}
	}
}
