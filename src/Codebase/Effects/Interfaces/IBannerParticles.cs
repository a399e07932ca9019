/*
 * Turns banner particles on or off with one boolean.
 */
using UnityEngine;

namespace BoardKings.Effects
{
    public interface IBannerParticles
    {
        void ToggleBannerParticles(bool onOff);
    }
}
