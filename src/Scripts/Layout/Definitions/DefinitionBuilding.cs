using UnityEngine;

namespace BoardKings.Layouts.Definitions
{
    /// <summary>
    /// Dumb data of a layout building: its id, and where it stands (its transform)
    /// </summary>
    public class DefinitionBuilding : MonoBehaviour
    {
        public int Id;
    }
}
