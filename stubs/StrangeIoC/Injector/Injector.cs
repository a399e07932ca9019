// Replaces StrangeIoC (strange.extensions.injector.impl): constructs objects and fills their [Inject] fields and properties, then calls [PostConstruct].
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using strange.extensions.injector.api;

namespace strange.extensions.injector.impl
{
	public class Injector : IInjector
	{
		class Member { public Type type; public MemberInfo info; }
		class Info { public Member[] members; public MethodInfo[] post, decon; }

		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<Type, Info> cache = new Dictionary<Type, Info>();
		readonly InjectionBinder binder;

		internal Injector(InjectionBinder b) { binder = b; }

		public object Inject(object target) { return Inject(target, null); }

		// extra: values injected by declared type ahead of the bindings (a signal's arguments, a mediator's view).
		internal object Inject(object target, IList<KeyValuePair<Type, object>> extra)
		{
			var info = InfoOf(target.GetType());
			foreach (var m in info.members)
			{
				var v = Value(m, extra);
				Unwrap(() => { if (m.info is FieldInfo f) f.SetValue(target, v); else ((PropertyInfo)m.info).SetValue(target, v); });
			}
			// PostConstruct takes no priority here, so these run base class first in reflection
			// order, whereas StrangeIoC's [PostConstruct(n)] orders them by priority.
			foreach (var p in info.post) Unwrap(() => p.Invoke(target, null));
			return target;
		}

		internal void Uninject(object target)
		{
			foreach (var d in InfoOf(target.GetType()).decon) Unwrap(() => d.Invoke(target, null));
		}

		object Value(Member m, IList<KeyValuePair<Type, object>> extra)
		{
			if (extra != null)
				foreach (var e in extra) if (e.Key == m.type) return e.Value;
			try { return binder.GetInstance(m.type); }
			catch (InjectionException e) { throw new InjectionException(e.Message + "\n\tinjecting " + m.info.DeclaringType.FullName + "." + m.info.Name); }
		}

		// a command's constructor gets its signal's arguments too (extra), as StrangeIoC binds them while the command is made
		internal object Construct(Type t, List<KeyValuePair<Type, object>> extra = null)
		{
			if (t.IsAbstract || t.IsInterface) throw new InjectionException("Cannot instantiate " + t.FullName + ": bind it To a concrete type");
			var ctors = t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			var c = ctors.FirstOrDefault(x => x.IsDefined(typeof(Construct), true))
				?? ctors.OrderBy(x => x.IsPublic ? 0 : 1).ThenBy(x => x.GetParameters().Length).FirstOrDefault();
			if (c == null) return Activator.CreateInstance(t);
			var args = c.GetParameters().Select(p => extra != null && extra.Any(e => e.Key == p.ParameterType)
				? extra.First(e => e.Key == p.ParameterType).Value : binder.GetInstance(p.ParameterType)).ToArray();
			object o = null;
			Unwrap(() => o = c.Invoke(args));
			return o;
		}

		static void Unwrap(Action a)
		{
			try { a(); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
		}

		static Info InfoOf(Type t)
		{
			Info info;
			lock (cache)
			{
				if (cache.TryGetValue(t, out info)) return info;
				var chain = new List<Type>();
				for (var x = t; x != null && x != typeof(object); x = x.BaseType) chain.Insert(0, x);
				var members = new List<Member>();
				var post = new List<MethodInfo>();
				var decon = new List<MethodInfo>();
				foreach (var x in chain)
				{
					foreach (var f in x.GetFields(All))
					{
						if (f.GetCustomAttribute<Inject>() != null) members.Add(new Member { type = f.FieldType, info = f });
					}
					foreach (var p in x.GetProperties(All))
					{
						if (p.GetCustomAttribute<Inject>() != null && p.GetSetMethod(true) != null) members.Add(new Member { type = p.PropertyType, info = p });
					}
					foreach (var m in x.GetMethods(All))
					{
						if (m.GetParameters().Length != 0) continue;
						if (m.IsDefined(typeof(PostConstruct), true) && !post.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())) post.Add(m);
						if (m.IsDefined(typeof(Deconstruct), true) && !decon.Any(o => o.GetBaseDefinition() == m.GetBaseDefinition())) decon.Add(m);
					}
				}
				info = new Info { members = members.ToArray(), post = post.ToArray(), decon = decon.ToArray() };
				cache[t] = info;
				return info;
			}
		}
	}
}
