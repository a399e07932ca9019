using BoardKings.Layouts.Definitions;
using UnityEngine;

namespace Game.Layouts.Tool.DistrictsCameras
{
    // The layout tool's camera of each district, and how far and how wide a new one looks
    [System.Serializable]
    public class DistrictsCameras
    {
        public Camera Piggy;
        public Camera Police;
        public Camera TownHall;
        public Camera Train;

        public float Distance;
        public float Fov;

        // An exported layout keeps only a point where the camera stands (a child of holder)
        public CameraDefinition ConvertToCameraDefinition(Camera camera, Transform holder)
        {
            if (camera == null)
            {
                return null;
            }

            var point = new GameObject(camera.name).transform;
            point.position = camera.transform.position;
            point.rotation = camera.transform.rotation;
            point.parent = holder;

            return new CameraDefinition { CameraPoint = point };
        }
    }
}
