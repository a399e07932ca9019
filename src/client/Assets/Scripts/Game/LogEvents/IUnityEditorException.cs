/*
 * Log event that also carries the Exception object itself.
 */
using System;
using strange.extensions.signal.impl;

namespace BoardKings.LogEvents {
    public interface IUnityEditorException : ILogEvent {
        Exception Exception { get; }
    }
}
