/*
 * Log event that also carries a name string and a reason string.
 */
using System;

namespace BoardKings.LogEvents {
    public interface IFabricException : ILogEvent {
        String Name { get; }
        String Reason { get; }
    }
}
