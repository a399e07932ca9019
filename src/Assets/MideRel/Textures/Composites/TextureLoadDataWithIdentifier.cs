/*
 * Result of a single load tagged with a caller-supplied identifier. The batch loaders pass the
 * array index, so loads that finish out of order land in the right slot.
 */
using UnityEngine;

namespace MideRel.Textures.Composites
{
    public class TextureLoadDataWithIdentifier
    {
        public TextureLoadDataWithIdentifier(object identifier, bool didLoad, Texture2D texture)
        {
            Identifier = identifier;
            DidLoad = didLoad;
            Texture = texture;
        }

        public object Identifier { get; private set; }
        public bool DidLoad { get; private set; }
        public Texture2D Texture { get; private set; }
    }
}
