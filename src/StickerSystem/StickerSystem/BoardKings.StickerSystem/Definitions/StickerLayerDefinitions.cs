/*
 * Unity component that holds a serialized array of RectTransform layers.
 */
namespace BoardKings.StickerSystem.Definitions
{
    using UnityEngine;

    public class StickerLayerDefinitions : MonoBehaviour
    {
        public RectTransform[] Layers;
    }
}
