/*
 * Inspector holder for an emotion value, with scene connections inherited from Connected.
 */
using UnityEngine;
using UnityEngine.UI;
using BoardKings.Population.MaxScripts;
public class Debug_Set_Emotion : Connected
{
    public PopulationEmotionType emotion;
}
