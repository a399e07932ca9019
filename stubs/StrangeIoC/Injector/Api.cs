// Replaces StrangeIoC (strange.extensions.injector.api): the injection binder's interfaces and its exception.
using System;

namespace strange.extensions.injector.api
{
	public interface IInjector
	{
		object Inject(object target);
	}

	public interface IInjectionBinding
	{
		IInjectionBinding Bind<T>();
		IInjectionBinding To<T>();
		IInjectionBinding To(object o);
		IInjectionBinding ToValue(object o);
		IInjectionBinding ToSingleton();
		IInjectionBinding ToName(object name);
		IInjectionBinding CrossContext();
	}

	public interface IInjectionBinder
	{
		IInjector injector { get; }
		IInjectionBinding Bind<T>();
		IInjectionBinding Bind(Type key);
		IInjectionBinding GetBinding<T>();
		IInjectionBinding GetBinding(Type key, object name = null);
		void Unbind<T>();
		void Unbind(Type key, object name = null);
		T GetInstance<T>();
		T GetInstance<T>(object name);
		object GetInstance(Type key);
		object GetInstance(Type key, object name);
	}

	public class InjectionException : Exception
	{
		public InjectionException(string message) : base(message) { }
	}
}
