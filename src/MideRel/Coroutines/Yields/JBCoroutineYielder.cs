/*
 * Drives JellyCoroutine objects by hand. StartCoroutine wraps an enumerator, subscribes to its
 * state changes and starts it. The state handler keeps the coroutines list in step: Running adds
 * an entry, while Paused and the terminal states remove it. ProcessCoroutines, called from an
 * outside loop, steps each listed coroutine once per call. Entries that end remove themselves
 * through the handler during that step.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using MideRel.Coroutines.Interfaces;

using UnityEngine;

namespace MideRel.Coroutines.Yields
{
    public class JBCoroutineYielder
    {
        internal List<IJellyYieldInstruction> coroutines = new List<IJellyYieldInstruction>();

        public JellyCoroutine<T> StartCoroutine<T>(IEnumerator routine, Action<T> valueCallback = null)
        {
            var routineCoroutine = new JellyCoroutine<T>(routine);
            if (valueCallback != null)
            {
                routineCoroutine.GotValue += valueCallback;
            }
            // Subscribing before Start matters: Start raises the Running change, which is what
            // puts the coroutine into the list.
            routineCoroutine.StateChanged += CoroutineOnStateChanged;
            routineCoroutine.Start();
            return routineCoroutine;
        }

        public JellyCoroutine StartCoroutine(IEnumerator routine)
        {
            var routineCoroutine = new JellyCoroutine(routine);
            routineCoroutine.StateChanged += CoroutineOnStateChanged;
            routineCoroutine.Start();
            return routineCoroutine;
        }

        private void CoroutineOnStateChanged(JBYieldInstruction coroutine, JBYieldInstruction.YieldStateType newState)
        {
            switch (newState)
            {
                case JBYieldInstruction.YieldStateType.Running:
                    coroutines.Add(coroutine);
                    break;

                case JBYieldInstruction.YieldStateType.Paused:
                    coroutines.Remove(coroutine);
                    break;

                case JBYieldInstruction.YieldStateType.Finished:
                case JBYieldInstruction.YieldStateType.Stopped:
                case JBYieldInstruction.YieldStateType.CaughtException:
                    coroutines.Remove(coroutine);
                    // Terminal states also drop the subscription, so a finished coroutine holds no
                    // reference back to this yielder.
                    coroutine.StateChanged -= CoroutineOnStateChanged;
                    break;

                default:
                    // NotRunning lands here, but Start's guard means a started coroutine never
                    // switches back to it.
                    throw new ArgumentOutOfRangeException("newState");
            }
        }

        public void ProcessCoroutines()
        {
            int i = 0;
            while (i < coroutines.Count)
            {
                // With the base MoveNext, a false result comes with a switch to Finished or
                // CaughtException, and that switch removes the entry. The next coroutine then
                // shifts into index i, which is why i is not advanced.
                if (coroutines[i].MoveNext())
                {
                    i++;
                }
            }
        }
    }
}
