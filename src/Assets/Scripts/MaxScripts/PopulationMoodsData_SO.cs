/*
 * Component that holds the mood motion data in one inspector field.
 */
using UnityEngine;

public class PopulationMoods : MonoBehaviour
{
    public SO_PopulationMotionParameters MoodsData;
}
