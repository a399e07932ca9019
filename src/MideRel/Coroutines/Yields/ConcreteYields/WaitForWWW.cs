/*
 * Yield instruction that waits until a WWW request is done or reports an error. It can also give
 * up after a timeout counted in game time from construction. DidTimeout records whether it gave
 * up.
 */
using System.Collections;

using UnityEngine;

namespace MideRel.Coroutines.Yields.ConcereteYields
{
    public class WaitForWWW : JBYieldInstruction
    {
        private readonly WWW _www;
        private readonly float _timeout;

        public WaitForWWW(WWW www, float timeout = 0)
        {
            _www = www;
            // Zero means no limit: _timeout stays zero, and Wait reads a zero deadline as
            // disabled.
            if (timeout != 0)
            {
                // A negative timeout sets a deadline already in the past, so the first step with
                // the request still pending times out.
                _timeout = Time.time + timeout;
            }
            Current = Coroutine = Wait();
        }

        public bool DidTimeout { get; private set; }

        private IEnumerator Wait()
        {
            // A null request ends at once, and DidTimeout stays false.
            if (_www == null)
            {
                yield break;
            }

            // The loop ends on either completion or a non-null error, and does not record which
            // one happened.
            while (!_www.isDone && _www.error == null)
            {
                if (_timeout != 0 && Time.time > _timeout)
                {
                    DidTimeout = true;
                    yield break;
                }

                yield return true;
            }
        }

        protected override IEnumerator GetCoroutineFunction()
        {
            return Wait();
        }
    }
}
