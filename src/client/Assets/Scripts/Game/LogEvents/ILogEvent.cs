/*
 * Base log event contract exposing a condition string and a stack trace string.
 */
using System;
using strange.extensions.signal.impl;

namespace BoardKings.LogEvents {
    public interface ILogEvent {
        String Condition { get; }
        String StackTrace { get; }
    }
}
