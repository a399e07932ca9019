/*
 * A visual effect that has a Unity GameObject and set-up and clean-up hooks.
 */
using UnityEngine;

namespace BoardKings.Effects
{
    public interface IEffect
    {
        void CleanUp();
        void Initialize();
        GameObject GameObject { get; }
    }
}
