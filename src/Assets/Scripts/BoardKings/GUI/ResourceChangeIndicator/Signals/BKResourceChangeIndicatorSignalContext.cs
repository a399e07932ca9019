/*
 * Data for a bundle popup request: the resources, the world position, a base delay, an icon-hiding
 * flag and a scale.
 */
using BoardKings.Economy;
using BoardKings.GUI.Shop;
using BoardKings.VideoReward;
using strange.extensions.signal.impl;
using UnityEngine;

#pragma warning disable 0168 // variable is declared but never used

namespace BoardKings.GUI.ResourceChangeIndicator.Signals {
public class BKResourceChangeIndicatorSignalContext {
    public BKResource Resource { get; set; }
    public Vector3 WorldPosition { get; set; }
    public float Delay { get; set; }
    public bool HideResourceIcon { get; set; }
    public float Scale { get; set; }


    /// <summary>
    /// Scale defaults to 1; Delay stays 0 and HideResourceIcon stays false unless they are set.
    /// </summary>
    public BKResourceChangeIndicatorSignalContext() {
        Scale = 1f;
    }
}
}
