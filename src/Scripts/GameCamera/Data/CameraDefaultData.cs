/*
 * Plain settable holder for a board camera's default pose: board center, rotation, distance,
 * follow ratio and whether the player may control it.
 */
using UnityEngine;

namespace BoardKings.GameCamera.Data
{
    public class CameraDefaultData
    {
        public CameraDefaultData() { }

        public Vector3 BoardCenter { get; set; }

        public Quaternion CameraRotation { get; set; }

        public float DefaultCameraDistance { get; set; }

        public Vector2 FollowRatioFromCenter { get; set; }

        public bool AllowPlayerControl { get; set; }
    }
}
