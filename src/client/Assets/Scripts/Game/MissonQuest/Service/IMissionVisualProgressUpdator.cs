/*
 * Strange signals for visual progress: a parameterless tile-stepped signal and a boss-hit signal
 * carrying an int.
 */
using strange.extensions.signal.impl;

namespace BoardKings.MissonQuest.Service
{
    public interface IMissionVisualProgressUpdator
    {
        Signal OnTileStepped { get; }
        Signal<int> OnBossHit { get; }
    }
}
