/*
 * The signal that carries a resource bundle; the indicator mediator splits it into one popup for
 * each nonzero resource.
 */
using BoardKings.Economy;
using BoardKings.GUI.Shop;
using BoardKings.VideoReward;
using strange.extensions.signal.impl;
using UnityEngine;

#pragma warning disable 0168 // variable is declared but never used

namespace BoardKings.GUI.ResourceChangeIndicator.Signals {
public class ShowBKResourceChangeIndicatorSignal : Signal<BKResourceChangeIndicatorSignalContext> {
}
}
