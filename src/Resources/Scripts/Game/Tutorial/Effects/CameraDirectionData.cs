/*
 * Serializable pair of scene transforms: where a tutorial camera shot stands and what it looks at.
 */
using System;

namespace BoardKings.Tutorial.Effects
{
	[Serializable] public class CameraDirectionData
    {
        public UnityEngine.Transform PositionTransform;
        public UnityEngine.Transform LookAtTransform;
    }
}
