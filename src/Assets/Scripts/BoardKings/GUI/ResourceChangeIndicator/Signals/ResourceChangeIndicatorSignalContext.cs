/*
 * Data for a single-resource popup: the type, a signed amount, a world position, a delay and a
 * scale.
 */
using UnityEngine;

#pragma warning disable 0168 // variable is declared but never used

namespace BoardKings.GUI.ResourceChangeIndicator.Signals {

public class ResourceChangeIndicatorSignalContext {
    public ResourceChangeType ResourceType { get; set; }
    public long ResourceAmount { get; set; }
    public Vector3 WorldPosition { get; set; }
    public float Delay { get; set; }
    public float Scale { get; set; }

    /// <summary>
    /// Defaults give an undelayed popup at normal size.
    /// </summary>
    public ResourceChangeIndicatorSignalContext() {
        Scale = 1f;
        Delay = 0f;
    }
}
}
