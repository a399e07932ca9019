/*
 * Contract for turning a scene object's transform into an avatar Sprite.
 */
using UnityEngine;

namespace BoardKings.Utils.SpritePhotoBooth
{
    public interface ISpritePhotoBooth
    {
        Sprite CreateAvatar(Transform objectTransform);
    }
}
