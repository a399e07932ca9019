/*
 * Serializable holder of camera definitions for the Piggy, Police, Train and TownHall slots, each
 * null until assigned.
 */
using UnityEngine;

namespace BoardKings.Layouts.Definitions
{
    [System.Serializable]
    public class DistrictsCamerasDefinitions
    {
        public CameraDefinition Piggy = null;
        public CameraDefinition Police = null;
        public CameraDefinition Train = null;
        public CameraDefinition TownHall = null;
    }
}
