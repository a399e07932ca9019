/*
 * Serializable root of a sticker book, holding its list of albums; StickerInventoryMap indexes
 * this list.
 */
using System;
using System.Collections.Generic;

namespace BoardKings.StickerSystem
{
    [Serializable]
    public class StickerBookDefinition
    {
        public StickerBookDefinition()
        { }

        public List<StickerAlbumDefinition> Albums { get; set; }
    }
}
