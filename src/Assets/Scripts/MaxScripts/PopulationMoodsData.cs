/*
 * Serializable motion settings for population items: one set of tuning values, paired either with
 * a mood or with an extra motion type, for editing in the Unity inspector.
 */
using System;
using BoardKings.PopulationMoral;
using UnityEngine;

[Serializable]
public class PopulationMotionParametersBase
{
    /// <summary>
    /// Range attributes only clamp the inspector sliders; values set from code are not limited by
    /// them.
    /// </summary>
    [Range(0f, 3f)]
    public float MoveSpeed = 0.2f;

    [Range(0f, 1f)]
    public float JumpFriq = 0.2f;

    [Range(0f, 1f)]
    public float JumpHeight = 0.2f;

    [Range(0f, 90f)]
    public float MaxSideRotation = 35f;
}

[Serializable]
public class PopulationMotionParameters
{
    public PopulationMoralType Mood;

    public PopulationMotionParametersBase Parameters;
}

[Serializable]
public class PopulationMotionParametersExtra
{
    public PopulationMoralExtraMotionType Mood;

    public PopulationMotionParametersBase Parameters;
}
