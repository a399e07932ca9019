/*
 * A ScriptableObject that gathers each platformer world definition, plus particles and layers,
 * into one asset. CreateAssetMenu adds it to the editor's Create menu under Scriptables.
 */
using UnityEngine;

namespace BoardKings.Platformer
{
    [CreateAssetMenu(fileName = "PlatformerWorld", menuName = "Scriptables/Platformer World Bundle")]
    public class PlatformerWorldBundle : ScriptableObject
    {
        public PlatformerWorldTileDefinition TileDefinition;
        public PlatformerWorldCameraDefinition CameraDefinition;
        public PlatformerWorldAvatarDefinition AvatarDefinition;
        public PlatformerWorldTransitionDefinition TransitionDefinition;
        public PlatformerWorldMilestonesDefinition MilestonesDefinition;
        /// <summary>
        /// Holds the IndicationSetting entries whose colour and logo
        /// PlatformerResourceIndication.SetSettings applies.
        /// </summary>
        public PlatformerWorldCanvasDefinition CanvasDefinition;
        public GameObject Particles;
        public PlatformerWorldLayers Layers;
    }
}
