/*
 * Contract that offsets a world position onto a given game layer.
 */
using UnityEngine;

namespace BoardKings.Game.Layers
{
    public interface IGameLayerModel
    {
        Vector3 OffsetPositionToLayer( Vector3 position, GameLayerType layer );
    }
}
