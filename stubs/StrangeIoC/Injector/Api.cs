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
		IInjectionBinding CrossContext();
	}

	public interface IInjectionBinder
	{
		IInjector injector { get; }
		IInjectionBinding Bind<T>();
		IInjectionBinding Bind(Type key);
		IInjectionBinding GetBinding<T>();
		IInjectionBinding GetBinding(Type key);
		void Unbind<T>();
		void Unbind(Type key);
		T GetInstance<T>();
		object GetInstance(Type key);
	}

	public class InjectionException : Exception
	{
		/// <summary>
		/// Message only; StrangeIoC's InjectionException also takes an InjectionExceptionType.
		/// </summary>
		public InjectionException(string message) : base(message) { }
	}
}
