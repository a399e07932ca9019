/*
 * Editor-created asset holding lists of basic and extra motion parameter sets, plus a Randomness
 * value limited to 0–1 in the Inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "DATA/MotionParameters", order = 1)]
public class SO_PopulationMotionParameters : ScriptableObject
{
    public List<PopulationMotionParameters> MoodsBasic;
    public List<PopulationMotionParametersExtra> MoodsExtra;
    [Range(0, 1)]
    [Space(20)]
    public float Randomness = 1;


}
