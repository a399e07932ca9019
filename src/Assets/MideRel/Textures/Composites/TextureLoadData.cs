/*
 * Immutable result of one texture load: whether it succeeded, and the texture to use, which may be
 * the fallback.
 */
using UnityEngine;

namespace MideRel.Textures.Composites
{
    public class TextureLoadData
    {
        public TextureLoadData(bool didLoad, Texture2D texture)
        {
            DidLoad = didLoad;
            Texture = texture;
        }

        public bool DidLoad { get; private set; }
        public Texture2D Texture { get; private set; }
    }
}
