/*
 * Serializable per-state visual data for the engage button, with the engage state enum as its
 * type.
 */
using System;
using BoardKings.GUI.MissonQuest;
using BoardKings.MissonQuest;
using UnityEngine;

namespace BoardKings.GUI.MissionQuest
{
    [Serializable]
    public class WheelEngageButtonVisualState : WheelButtonVisualState<WheelEngageButtonVisualStateType>
    {
    }
}
