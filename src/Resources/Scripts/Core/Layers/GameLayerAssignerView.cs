using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.Game.Layers
{
    /// <summary>
    /// Jesus save us from our sins and may nobody make adding views into prefabs through code.
    /// </summary>
    public class GameLayerAssignerView : View
    {
        [SerializeField]
        private GameLayerType _gameLayer;

        [Inject]
        public IGameLayerModel GameLayerModel { get; private set; }

        [PostConstruct]
        public void Initialize()
        {
            foreach( Transform childTransform in this.transform )
            {
                if( childTransform == null )
                {
                    continue;
                }

                childTransform.localPosition = GameLayerModel.OffsetPositionToLayer( childTransform.localPosition, _gameLayer );
            }
        }
    }
}
