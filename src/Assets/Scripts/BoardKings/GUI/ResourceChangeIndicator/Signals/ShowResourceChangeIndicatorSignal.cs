/*
 * Declares a StrangeIoC signal that passes a ResourceChangeIndicatorSignalContext to its listeners
 * when dispatched.
 */
#pragma warning disable 0168 // variable is declared but never used

namespace BoardKings.GUI.ResourceChangeIndicator.Signals {

/// <summary>
/// Empty body, so dispatch and listener handling come from the generic Signal base.
/// </summary>
public class ShowResourceChangeIndicatorSignal : strange.extensions.signal.impl.Signal<ResourceChangeIndicatorSignalContext> {
}
}
