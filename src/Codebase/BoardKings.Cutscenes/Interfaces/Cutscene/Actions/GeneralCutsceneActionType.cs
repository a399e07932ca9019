/*
 * Top-level cutscene action kinds; subsystems are registered under one and report one.
 */
using System;

namespace BoardKings.Cutscenes.Action
{
    public enum GeneralCutsceneActionType
    {
        BunnyAction,
        CameraAction,
        TrainAction,
        TimeAction
    }
}
