/*
 * A debug hook that unregisters target as an avoid target of the given type through the
 * PopulationFacade passed in.
 */
using UnityEngine;
using BoardKings.Population.MaxScripts;

public class DebugRemoveAvoidTarget : MonoBehaviour
{
    public Transform target;
    public PopulationAvoidType type;

    public void Remove_Target(PopulationFacade _api)
    {
        _api.RemoveAvoidTarget(type, target);
    }
}
