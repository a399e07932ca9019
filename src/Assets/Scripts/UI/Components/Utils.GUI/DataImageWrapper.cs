/*
 * Pairs a data value, fixed once by a subclass constructor, with a sprite that can be set or
 * cleared later.
 */
using UnityEngine;

namespace Utils.GUI
{
    public abstract class DataImageWrapper<TData>
    {
        public TData Data { get; private set; }
        public Sprite Sprite { get; set; }

        public bool HasImage
        {
            // False until a sprite is assigned, or after Sprite is set back to null.
            get { return Sprite != null; }
        }

        protected DataImageWrapper(TData relatedData)
        {
            Data = relatedData;
        }
    }
}
