/*
 * Typed yield instruction that captures a result. When the wrapped enumerator ends, a last yielded
 * object of exactly type T is stored as Value and passed to GotValue listeners. Reading Value
 * after a caught exception logs that exception and throws it.
 */
using System;

using MideRel.Coroutines;
using MideRel.Logs;

namespace MideRel.Coroutines.Yields
{
    public abstract class JBYieldInstruction<T> : JBYieldInstruction
    {
        private readonly Type _returnType;
        private T _value;
        public event Action<T> GotValue;

        protected JBYieldInstruction()
        {
            _returnType = typeof(T);
        }

        public T Value
        {
            get
            {
                if (Exception != null)
                {
                    JellyLogger.Log("JBYieldInstruction<{0}>: Tried accessing value with exception:\n\r{1}",
                        LogLevelType.Exception, typeof(T), Exception);

                    throw Exception;
                }
                return _value;
            }
        }

        public override bool MoveNext()
        {
            if (base.MoveNext())
            {
                return true;
            }
            // The match is on exact runtime type, so an object of a subclass of T is ignored. With
            // T = int, a final yield of 5 sets Value to 5 and raises GotValue(5).
            if (Coroutine.Current != null && Coroutine.Current.GetType() == _returnType)
            {
                _value = (T)Coroutine.Current;
                if (GotValue != null)
                {
                    GotValue(_value);
                }
            }
            return false;
        }
    }
}
