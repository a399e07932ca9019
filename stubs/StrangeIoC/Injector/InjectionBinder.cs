// Replaces StrangeIoC (strange.extensions.injector.impl): bindings (type, value, singleton, named, cross-context) and the binder that hands out instances.
using System;
using System.Collections.Generic;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
	internal enum InjectionBindingType { DEFAULT, VALUE, SINGLETON }

	public class InjectionBinding : IInjectionBinding
	{
		internal InjectionBinder owner;
		internal bool injected;
		internal readonly List<Type> keys = new List<Type>();
		internal object name, value;
		internal InjectionBindingType type;

		internal InjectionBinding(InjectionBinder o, Type k) { owner = o; keys.Add(k); value = k; }

		// Another key for this binding: one value (one singleton) under several types.
		public IInjectionBinding Bind<T>() { keys.Add(typeof(T)); owner.bindings[(typeof(T), name)] = this; return this; }

		public IInjectionBinding To<T>() { return To(typeof(T)); }
		public IInjectionBinding To(object o) { if (!(o is Type)) return ToValue(o); value = o; return this; }
		public IInjectionBinding ToValue(object o) { value = o; type = InjectionBindingType.VALUE; injected = false; return this; }
		public IInjectionBinding ToSingleton() { if (type != InjectionBindingType.VALUE) type = InjectionBindingType.SINGLETON; return this; }
		public IInjectionBinding ToName(object n) { owner.Rename(this, n); return this; }
		public IInjectionBinding CrossContext() { owner.MakeCross(this); return this; }
	}

	public class InjectionBinder : IInjectionBinder
	{
		internal readonly Dictionary<(Type, object), InjectionBinding> bindings = new Dictionary<(Type, object), InjectionBinding>();
		readonly Injector inj;

		// Where bindings marked CrossContext() go; shared by every context's binder.
		public InjectionBinder CrossContextBinder { get; set; }
		public IInjector injector { get { return inj; } }

		public InjectionBinder() { inj = new Injector(this); }

		public IInjectionBinding Bind<T>() { return Bind(typeof(T)); }
		public IInjectionBinding Bind(Type key)
		{
			var b = new InjectionBinding(this, key);
			bindings[(key, null)] = b;
			return b;
		}

		public IInjectionBinding GetBinding<T>() { return GetBinding(typeof(T), null); }
		public IInjectionBinding GetBinding(Type key, object name = null) { return Find(key, name); }

		public void Unbind<T>() { Unbind(typeof(T), null); }
		public void Unbind(Type key, object name = null)
		{
			if (!bindings.Remove((key, name)) && CrossContextBinder != null && CrossContextBinder != this)
				CrossContextBinder.bindings.Remove((key, name));
		}

		public T GetInstance<T>() { return (T)GetInstance(typeof(T), null); }
		public T GetInstance<T>(object name) { return (T)GetInstance(typeof(T), name); }
		public object GetInstance(Type key) { return GetInstance(key, null); }
		public object GetInstance(Type key, object name)
		{
			var b = Find(key, name);
			if (b == null)
				throw new InjectionException("InjectionBinder has no binding for " + key.FullName + (name == null ? "" : " named " + name));
			return Resolve(b);
		}

		InjectionBinding Find(Type key, object name)
		{
			InjectionBinding b;
			if (bindings.TryGetValue((key, name), out b)) return b;
			if (CrossContextBinder != null && CrossContextBinder != this && CrossContextBinder.bindings.TryGetValue((key, name), out b)) return b;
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

		internal void Rename(InjectionBinding b, object name)
		{
			InjectionBinding cur;
			foreach (var key in b.keys)
			{
				if (bindings.TryGetValue((key, b.name), out cur) && cur == b) bindings.Remove((key, b.name));
				bindings[(key, name)] = b;
			}
			b.name = name;
		}

		internal void MakeCross(InjectionBinding b)
		{
			if (CrossContextBinder == null || CrossContextBinder == this) return;
			InjectionBinding cur;
			foreach (var key in b.keys)
			{
				if (bindings.TryGetValue((key, b.name), out cur) && cur == b) bindings.Remove((key, b.name));
				CrossContextBinder.bindings[(key, b.name)] = b;
			}
			b.owner = CrossContextBinder;
		}
	}
}
