/*
 * Holds an inspector-set camera shake setting and an injected game camera service; the class
 * defines no methods.
 */
using BoardKings.GameCamera;
using strange.extensions.mediation.impl;
using IGameCameraService = BoardKings.GameCamera.IGameCameraService;
using UnityEngine;

public class CameraShakerHelper : View
{
    [SerializeField]
    private CameraShakeData _actionShake;

    [Inject]
    public IGameCameraService GameCameraService { get; private set; }




}
