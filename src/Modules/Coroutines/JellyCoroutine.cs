/*
 * Wraps a raw IEnumerator as a yield instruction, storing it as both Current and Coroutine and
 * returning it as the coroutine body; the generic form can also subscribe a callback to GotValue.
 */
using System;
using System.Collections;
using MideRel.Coroutines.Yields;

namespace MideRel.Coroutines {
public class JellyCoroutine : JBYieldInstruction {
  public JellyCoroutine(IEnumerator coroutine) {
    Current = Coroutine = coroutine;
  }

  protected override IEnumerator GetCoroutineFunction() {
    return Coroutine;
  }
}

public class JellyCoroutine<T> : JBYieldInstruction<T> {
  public JellyCoroutine(IEnumerator coroutine, Action<T> valueCallback) {
    Current = Coroutine = coroutine;
    GotValue += valueCallback;
  }

  public JellyCoroutine(IEnumerator coroutine) {
    Current = Coroutine = coroutine;
  }

  protected override IEnumerator GetCoroutineFunction() {
    return Coroutine;
  }
}
}
