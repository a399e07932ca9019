using UnityEngine;

namespace BoardKings.Scriptables
{
    /// <summary>
    /// Animation data of a layout tile's step; an asset referenced by the tile definitions.
    /// </summary>
    public class ScriptableStepAnimationData : ScriptableObject
    {
    }
}
