/*
 * Builds and manages the four district preview cameras (Piggy, Police, TownHall, Train) under this
 * transform. They are either generated from default district positions or loaded from saved camera
 * definitions. Both paths first destroy the existing cameras and targets, then fill the Cameras
 * fields and the cameras list in the same fixed order. Target mode adds one ground-plane target
 * object per camera and attaches a LookAtTarget component. cameraTargets stays index-aligned with
 * cameras, and both GetCameraTargetObject and gizmo drawing rely on that. DestroyAllCameras also
 * switches target mode off.
 */
using System;
using System.Collections.Generic;
using BoardKings.Layouts.Definitions;
using BoardKings.Path.Data;
using Game.Layouts.Tool.DistrictsCameras;
using UnityEngine;

namespace BoardKings.Layouts.Tool
{
    public partial class ToolDistrictsCameras : MonoBehaviour
    {
        private const string DISTRICTS_CAMERAS_HOLDER = "DISTRICTS_CAMERAS";
        
        public DistrictsCameras Cameras;
        public bool UseLocalRotation;
        public bool ShowGizmos { get; set; }

        private bool isTargetCameraMode = false;

        public ToolLayout Layout;

        private List<GameObject> cameraTargets;
        private List<Camera> cameras;
        
        /// <summary>
        /// This field of view is applied only to loaded cameras; generated cameras use Cameras.Fov
        /// instead.
        /// </summary>
        [SerializeField] private float _fov = 24.12f;

        public void CreateDistrictsCameras()
        {
            DestroyAllCameras();

            var currTransform = this.transform;
            Cameras.Piggy = InitDistrictCamera(DistrictType.Piggy, UseLocalRotation, currTransform);
            Cameras.Police = InitDistrictCamera(DistrictType.Police, UseLocalRotation, currTransform);
            Cameras.TownHall = InitDistrictCamera(DistrictType.TownHall, UseLocalRotation, currTransform);
            Cameras.Train = InitDistrictCamera(DistrictType.Train, UseLocalRotation, currTransform);
            cameras = new List<Camera>
            {
                Cameras.Piggy, Cameras.Police, Cameras.TownHall, Cameras.Train
            };
        }

        public bool IsTargetCameraModeActive()
        {
            return isTargetCameraMode;
        }

        public List<Camera> GetCameras()
        {
            return cameras;
        }

        public GameObject GetCameraTargetObject(Camera cam)
        {
            if (isTargetCameraMode && cameraTargets != null)
            {
                // The target is found by the camera's position in cameras, which works because
                // targets were added in that same order.
                return cameraTargets[cameras.IndexOf(cam)];
            }

            return null;
        }
        
        public void SetCameraTargetMode(bool isOn)
        {
            // Calls that would not change the mode do nothing.
            if (isTargetCameraMode != isOn)
            {
                isTargetCameraMode = isOn;

                // Every real toggle destroys the existing targets first, and that emptied list is
                // reused. A new list is created only when the mode turns on and no list exists
                // yet.
                if (cameraTargets != null)
                {
                    DestroyCamTargets();
                }
                else
                {
                    if (isTargetCameraMode)
                    {
                        cameraTargets = new List<GameObject>();
                    }
                }

                if (isTargetCameraMode)
                {
                    foreach (var camera in cameras ?? new List<Camera>())
                    {
                        float distFromCam;

                        if (camera == null)
                        {
                            // A null camera still gets a null slot, keeping targets aligned by
                            // index with cameras.
                            cameraTargets.Add(null);
                            continue;
                        }

                        Ray ray = new Ray(camera.transform.position, camera.transform.rotation * Vector3.forward);
                        // The target sits where the camera's forward ray meets the y = 0 ground
                        // plane. A camera at height 10 looking straight down gets a target 10
                        // units below it.
                        new Plane(Vector3.up, Vector3.zero).Raycast(ray, out distFromCam);

                        GameObject target = new GameObject(camera.name + "_Target");
                        // The target shares the camera's parent, so moving the district holder
                        // moves both together.
                        target.transform.parent = camera.transform.parent;
                        target.transform.position = camera.transform.position + camera.transform.rotation * Vector3.forward * distFromCam;

                        cameraTargets.Add(target);

                        camera.gameObject.AddComponent<LookAtTarget>().SetTarget(target.transform);
                    }
                }
                else
                {
                    foreach (var camera in cameras ?? new List<Camera>())
                    {
                        // Removes every LookAtTarget on the camera, one at a time, until none is
                        // left.
                        while (camera != null && camera.GetComponents<LookAtTarget>().Length > 0)
                        {
                            DestroyImmediate(camera.GetComponent<LookAtTarget>());
                        }
                    }
                }
            }
        }

        private void DestroyCamTargets()
        {
            if (cameraTargets != null)
            {
                while (cameraTargets.Count > 0)
                {
                    DestroyImmediate(cameraTargets[0]);
                    cameraTargets.RemoveAt(0);
                }
            }
        }

        public void DestroyAllCameras()
        {
            DestroyCamTargets();
            DestroyCameraParent(Cameras.Piggy);
            DestroyCameraParent(Cameras.Police);
            DestroyCameraParent(Cameras.Train);
            DestroyCameraParent(Cameras.TownHall);

            // Clears any remaining children of this holder, including generated pivot objects.
            LayoutToolHelper.ClearChildren(transform);

            isTargetCameraMode = false;
        }

        public void DestroyCameraParent(Camera camera)
        {
            if (camera != null)
            {
                DestroyImmediate(camera.gameObject);
            }
        }

        private void OnDrawGizmos()
        {
            if (ShowGizmos && cameraTargets != null && cameras != null)
            {
                // The loop is bounded by the targets count and reads cameras at the same index, so
                // it relies on both lists having matching length and order.
                for (int i = 0, count = cameraTargets.Count; i < count; i++)
                {
                    GameObject target = cameraTargets[i];
                    Camera camera = cameras[i];

                    if (target == null || camera == null)
                    {
                        continue;
                    }

                    Gizmos.DrawWireSphere(target.transform.position, 0.5f);
                    // The colour is set after the sphere, so each sphere uses the colour left by
                    // the previous draw and every line is red.
                    Gizmos.color = Color.red;
                    Gizmos.DrawLine(camera.transform.position, target.transform.position);
                }
            }
        }

        /// <summary>
        /// Builds a pivot named "Target_type" at the district's default position, with a camera
        /// child placed Cameras.Distance along the pivot's up axis. Euler(90, 90, 0) points the
        /// camera's forward straight down at the pivot. With a Distance of 20 the camera sits 20
        /// units above the pivot. Without local rotation, the pivot stays world-aligned.
        /// </summary>
        public Camera InitDistrictCamera(DistrictType type, bool useLocalRotation, Transform holder)
        {
            Vector3 pos;
            Quaternion rot;
            CalculateDistrictDefaultPos(type, out pos, out rot);

            var targetTransform = new GameObject($"Target_{type}").transform;
            targetTransform.position = pos;

            if (useLocalRotation)
            {
                targetTransform.rotation = rot;
            }
            else
            {
                targetTransform.rotation = Quaternion.identity;
            }

            var originTransform = new GameObject($"Origin_{type}").transform;
            originTransform.parent = targetTransform;
            originTransform.localPosition = Vector3.up * Cameras.Distance;
            originTransform.localRotation = Quaternion.Euler(new Vector3(90, 90, 0));

            // The pivot is parented after it has been positioned, and assigning a parent keeps its
            // world pose.
            targetTransform.parent = holder;

            var camera = originTransform.gameObject.AddComponent<Camera>();
            camera.fieldOfView = Cameras.Fov;
            // Depth 100 makes this camera draw after cameras with lower depth.
            camera.depth = 100;

            return camera;
        }

        public void InitLoadedDistrictsCameras(DistrictsCamerasDefinitions definitions)
        {
            DestroyAllCameras();

            // With no definitions the method stops after clearing, so no cameras are created.
            if (definitions == null)
                return;

            var currTransform = this.transform;
            Cameras.Piggy = LoadDistrictCamera("Piggy", definitions.Piggy, currTransform);
            Cameras.Police = LoadDistrictCamera("Police", definitions.Police, currTransform);
            Cameras.TownHall = LoadDistrictCamera("TownHall", definitions.TownHall, currTransform);
            Cameras.Train = LoadDistrictCamera("Train", definitions.Train, currTransform);

            cameras = new List<Camera>
            {
                Cameras.Piggy, Cameras.Police, Cameras.TownHall, Cameras.Train
            };
        }

        /// <summary>
        /// Returns null when the definition or its camera point is missing, which leaves a null
        /// slot in the cameras list.
        /// </summary>
        public Camera LoadDistrictCamera(string typeName, CameraDefinition definition, Transform holder)
        {
            if (definition == null || definition.CameraPoint == null)
            {
                return null;
            }

            var cameraTransform = new GameObject(typeName).transform;
            cameraTransform.position = definition.CameraPoint.position;
            cameraTransform.rotation = definition.CameraPoint.rotation;
            // The world pose is copied before parenting, and parenting keeps it, so the camera
            // matches the saved point exactly.
            cameraTransform.parent = holder;

            var camera = cameraTransform.gameObject.AddComponent<Camera>();
            camera.fieldOfView = _fov;
            // Loaded cameras start disabled, so they render nothing until enabled.
            camera.enabled = false;

            return camera;
        }

        public void Clear()
        {
            DestroyAllCameras();
        }
    }
}
