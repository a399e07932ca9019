/*
 * Serializable pair of flags, Enabled and Immediate; both are false unless the constructor is
 * given other values.
 */
using System;

namespace BoardKings.StickerSystem
{
    [Serializable]
    public struct AlbumButtonState
    {
        public bool Enabled;
        public bool Immediate;

        public AlbumButtonState(bool enabled = false, bool immediate = false)
        {
            Enabled = enabled;
            Immediate = immediate;
        }
    }
}
