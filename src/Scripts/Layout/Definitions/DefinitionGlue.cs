using UnityEngine;

namespace BoardKings.Layouts.Definitions
{
    /// <summary>
    /// Dumb data of a piece of glue (the decor between tiles): the model name, and where it stands
    /// </summary>
    public class DefinitionGlue : MonoBehaviour
    {
        public string ModelName;
    }
}
