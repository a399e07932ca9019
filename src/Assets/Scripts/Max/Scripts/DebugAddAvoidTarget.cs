/*
 * A debug hook that registers target as an avoid target of the given type through the
 * PopulationFacade passed in.
 */
using UnityEngine;
using BoardKings.Population.MaxScripts;

public class DebugAddAvoidTarget : MonoBehaviour {
    public Transform target;
    public PopulationAvoidType type;

    public void Add_Target(PopulationFacade _api)
    {
        _api.AddAvoidTarget(type, target);
    }
}
