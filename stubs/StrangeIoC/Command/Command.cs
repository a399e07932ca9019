// Replaces StrangeIoC (strange.extensions.command.api/impl): commands bound to signals, run in parallel or in sequence, with Retain/Release/Fail and Once;
// an exception that escapes a command (at its dispatch or at a later Release) ends the run and is logged with its stack.
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.command.api;
using strange.extensions.injector.api;
using strange.extensions.injector.impl;
using strange.extensions.signal.api;

namespace strange.extensions.command.api
{
	public interface ICommandBinding
	{
		ICommandBinding To<T>();
		ICommandBinding InSequence();
		ICommandBinding Once();
	}

	public interface ICommandBinder
	{
		ICommandBinding Bind<T>();
	}
}

namespace strange.extensions.command.impl
{
	public class Command
	{
		[Inject] public IInjectionBinder injectionBinder { get; set; }
		internal SignalCommandBinder.Run run;
		internal bool retain, waiting, failed, released;

		public virtual void Execute() { }
		public virtual void Retain() { retain = true; }
		// released while it executes: its run goes on, even if it retains after that (as StrangeIoC's ReleaseCommand)
		public virtual void Release() { retain = false; if (waiting) run.binder.Done(this); else released = true; }
		public virtual void Fail() { failed = true; retain = false; if (waiting) run.binder.Done(this); else released = true; }
	}

	public class CommandBinding : ICommandBinding
	{
		internal readonly Type key;
		internal readonly List<Type> commands = new List<Type>();
		internal bool sequence, once;
		internal IBaseSignal signal;
		internal Action<IBaseSignal, object[]> listener;

		internal CommandBinding(Type k) { key = k; }
		public ICommandBinding To<T>() { commands.Add(typeof(T)); return this; }
		public ICommandBinding InSequence() { sequence = true; return this; }
		public ICommandBinding Once() { once = true; return this; }
	}

	// Binding a signal binds it as a singleton for injection (unless already bound); its dispatch runs the commands.
	public class SignalCommandBinder : ICommandBinder
	{
		internal class Run { public SignalCommandBinder binder; public CommandBinding binding; public List<KeyValuePair<Type, object>> args; public int index; }

		[Inject] public IInjectionBinder injectionBinder { get; set; }
		readonly Dictionary<Type, CommandBinding> bindings = new Dictionary<Type, CommandBinding>();

		public ICommandBinding Bind<T>() { return Bind(typeof(T)); }
		ICommandBinding Bind(Type signal)
		{
			CommandBinding b;
			if (bindings.TryGetValue(signal, out b)) return b;
			if (injectionBinder.GetBinding(signal) == null) injectionBinder.Bind(signal).ToSingleton();
			b = new CommandBinding(signal) { signal = (IBaseSignal)injectionBinder.GetInstance(signal) };
			b.listener = (s, args) => React(b, args);
			b.signal.AddListener(b.listener);
			bindings[signal] = b;
			return b;
		}

		void Unbind(Type signal)
		{
			CommandBinding b;
			if (!bindings.TryGetValue(signal, out b)) return;
			bindings.Remove(signal);
			b.signal.RemoveListener(b.listener);
		}

		void React(CommandBinding b, object[] args)
		{
			if (b.once) Unbind(b.key);
			var types = b.signal.GetTypes();
			var run = new Run { binder = this, binding = b, args = types.Select((t, i) => new KeyValuePair<Type, object>(t, args[i])).ToList() };
			Next(run);
		}

		void Next(Run run)
		{
			var b = run.binding;
			while (run.index < b.commands.Count)
			{
				Command c;
				try
				{
					c = Create(b.commands[run.index++], run);
					c.Execute();
				}
				catch (Exception e)
				{
					// An exception that escapes a command ends its run and is logged with its stack, as at the frame loop.
					UnityEngine.Debug.LogException(e);
					return;
				}
				if (c.retain && !c.released) { c.waiting = true; if (b.sequence) return; continue; }
				Finish(c);
				if (c.failed && b.sequence) return;
			}
		}

		Command Create(Type type, Run run)
		{
			var injector = (Injector)injectionBinder.injector;
			var c = (Command)injector.Construct(type, run.args);
			c.run = run;
			injector.Inject(c, run.args);
			return c;
		}

		internal void Done(Command c)
		{
			var run = c.run;
			c.waiting = false;
			Finish(c);
			if (run.binding.sequence && !c.failed) Next(run);
		}

		void Finish(Command c)
		{
			((Injector)injectionBinder.injector).Uninject(c);
			c.run = null;
		}
	}
}
