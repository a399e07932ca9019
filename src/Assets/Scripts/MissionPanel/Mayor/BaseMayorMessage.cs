/*
 * Base class for mayor message views that are filled from a MayorData.
 */
using UnityEngine;

namespace BoardKings.MissionPanel.Mayor
{
    public abstract class BaseMayorMessage : MonoBehaviour
    {
        public abstract void Initialize(MayorData mayorData);
    }
}
