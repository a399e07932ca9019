using UnityEngine;

namespace BoardKings.Layouts.Definitions
{
    /// <summary>
    /// Where a district's camera stands and which way it looks
    /// </summary>
    [System.Serializable]
    public class CameraDefinition
    {
        public Transform CameraPoint;
    }
}
