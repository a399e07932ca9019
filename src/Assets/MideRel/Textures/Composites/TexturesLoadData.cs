/*
 * Result of a batch load, with parallel arrays indexed like the requested URLs. Both arrays are
 * null when the direct loader rejects its input.
 */
using UnityEngine;

namespace MideRel.Textures.Composites
{
    public class TexturesLoadData
    {
        public TexturesLoadData(bool[] didLoad, Texture2D[] textures)
        {
            DidLoad = didLoad;
            Textures = textures;
        }

        public bool[] DidLoad { get; private set; }
        public Texture2D[] Textures { get; private set; }
    }
}
