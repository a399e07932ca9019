// Replaces StrangeIoC (strange.extensions.injector.impl): bindings (type, value, singleton, cross-context) and the binder that hands out instances.
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
	internal enum InjectionBindingType { DEFAULT, VALUE, SINGLETON }

	/// <summary>
	/// No named bindings: StrangeIoC's ToName has no counterpart here, so each key holds one
	/// binding.
	/// </summary>
	public class InjectionBinding : IInjectionBinding
	{
		internal InjectionBinder owner;
		internal bool injected;
		internal readonly List<Type> keys = new List<Type>();
		internal object value;
		internal InjectionBindingType type;

		internal InjectionBinding(InjectionBinder o, Type k) { owner = o; keys.Add(k); value = k; }

		// Another key for this binding: one value (one singleton) under several types.
		public IInjectionBinding Bind<T>() { keys.Add(typeof(T)); owner.bindings[typeof(T)] = this; return this; }

		public IInjectionBinding To<T>() { return To(typeof(T)); }
		public IInjectionBinding To(object o) { if (!(o is Type)) return ToValue(o); value = o; return this; }
		public IInjectionBinding ToValue(object o) { value = o; type = InjectionBindingType.VALUE; injected = false; return this; }
		public IInjectionBinding ToSingleton() { if (type != InjectionBindingType.VALUE) type = InjectionBindingType.SINGLETON; return this; }
		public IInjectionBinding CrossContext() { owner.MakeCross(this); return this; }
	}

	public class InjectionBinder : IInjectionBinder
	{
		internal readonly Dictionary<Type, InjectionBinding> bindings = new Dictionary<Type, InjectionBinding>();
		readonly Injector inj;

		// Where bindings marked CrossContext() go; shared by every context's binder.
		public InjectionBinder CrossContextBinder { get; set; }
		public IInjector injector { get { return inj; } }

		public InjectionBinder() { inj = new Injector(this); }

		public IInjectionBinding Bind<T>() { return Bind(typeof(T)); }
		public IInjectionBinding Bind(Type key)
		{
			var b = new InjectionBinding(this, key);
			// A repeated Bind of a key silently replaces its binding here, whereas StrangeIoC
			// records a conflict that makes later lookups of that key throw.
			bindings[key] = b;
			return b;
		}

		public IInjectionBinding GetBinding<T>() { return GetBinding(typeof(T)); }
		public IInjectionBinding GetBinding(Type key) { return Find(key); }

		public void Unbind<T>() { Unbind(typeof(T)); }
		public void Unbind(Type key)
		{
			if (!bindings.Remove(key) && CrossContextBinder != null && CrossContextBinder != this)
				CrossContextBinder.bindings.Remove(key);
		}

		public T GetInstance<T>() { return (T)GetInstance(typeof(T)); }
		public object GetInstance(Type key)
		{
			var b = Find(key);
			if (b == null)
				throw new InjectionException("InjectionBinder has no binding for " + key.FullName);
			return Resolve(b);
		}

		InjectionBinding Find(Type key)
		{
			InjectionBinding b;
			if (bindings.TryGetValue(key, out b)) return b;
			if (CrossContextBinder != null && CrossContextBinder != this && CrossContextBinder.bindings.TryGetValue(key, out b)) return b;
			return null;
		}

		object Resolve(InjectionBinding b)
		{
			switch (b.type)
			{
				case InjectionBindingType.VALUE:
					if (!b.injected) { b.injected = true; if (b.value != null) inj.Inject(b.value); }
					return b.value;
				case InjectionBindingType.SINGLETON:
					if (b.value is Type)
					{
						var o = inj.Construct((Type)b.value);
						b.value = o;
						b.injected = true;
						inj.Inject(o);
					}
					return b.value;
				default:
					return inj.Inject(inj.Construct((Type)b.value));
			}
		}

		internal void MakeCross(InjectionBinding b)
		{
			if (CrossContextBinder == null || CrossContextBinder == this) return;
			InjectionBinding cur;
			foreach (var key in b.keys)
			{
				if (bindings.TryGetValue(key, out cur) && cur == b) bindings.Remove(key);
				CrossContextBinder.bindings[key] = b;
			}
			b.owner = CrossContextBinder;
		}
	}
}
