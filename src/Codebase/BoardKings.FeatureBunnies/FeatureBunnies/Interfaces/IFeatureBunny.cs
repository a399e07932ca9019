/*
 * A feature bunny that can be activated, deactivated at once or not, and checked for visibility;
 * it has a BunnyActivated event and a default camera position and rotation.
 */
using System;
using UnityEngine;

namespace BoardKings.FeatureBunnies
{
    public interface IFeatureBunny
    {
        void Activate();

        void Deactivate(bool immediate = false);

        bool IsBunnyVisible { get; }

        event Action BunnyActivated;

        Vector3 DefaultCameraPosition { get; }

        Quaternion DefaultCameraRotation { get; }
    }
}
