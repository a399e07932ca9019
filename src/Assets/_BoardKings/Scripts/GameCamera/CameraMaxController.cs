/*
 * Groups the tuning values and scene references for a camera rig into one serializable class, so
 * Unity shows and saves them as a nested block in the inspector under headers for trigger points,
 * corrections, pan, zoom, rotation and holders. It holds data only. The Range attributes limit
 * only the inspector sliders, for example both field-of-view values to 20..100 and both X
 * rotations to 0..90.
 */
using UnityEngine;


[System.Serializable]
public class CameraMaxData
{
    [Header("TRIGGER POINTS")][Space]
    public float startFollow = 0.22f;
    [Header("CORECTIONS")]
    [Space]
    public AnimationCurve fovCorection;

    [Header("PAN")]
    [Space]
    [Range(1, 30)]
    public float maxDistanceFromBoardCenter = 12;

    [Range(0, 0.1f)]
    public float minDumpPan = 0.01f;
    [Range(0, 0.6f)]
    public float maxDumpPan = 0.1f;

    [Header("ZOOM")]
    [Space]
    public float MaxDistanceFromTarget = 70;
    public float MinDistanceFromTarget = 3;
    public float maxDumpZoom;
    public float minDumpZoom;
    [Range(0, 3)]
    public float YOffsetZoom = 1;

    [Header("ROTATION")]
    [Space]
    [Range(0, 90)]
    public float minXRot = 12;

    [Range(0, 90)]
    public float maxXRot = 80;

    [Range(0, 0.6f)]
    public float minDumpRot = 0.1f;
    [Range(0, 0.6f)]
    public float maxDumpRot = 0.3f;

    [Range(20, 100)] // Field of view
    public float outFov = 40;

    [Range(20, 100)] // Field of view
    public float inFov = 80;

    [Header("HOLDERS")]
    [Space]
    public Transform target;

    public Transform cameraHolder;
    public Transform rotY;
    public Transform rotX;
    public Transform follower;
    public Transform defaultHolder;

    public Camera camera;
}
