/*
 * Holds one set's definition, its sticker view models and its index, which Initialize fills after
 * construction. Until then these properties are null, and the derived flags are recomputed from
 * the stickers on each read.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.StickerSystem;

namespace BoardKings.GUI.StickerBook.Model {
    public class StickerSetViewModel {
        public StickerSetDefinition Definition { get; private set; }
        public List<StickerViewModel> Stickers { get; private set; }
        public int Index { get; private set; }
        /// <summary>
        /// Counts the stickers whose HasSticker is true, recomputed on each read.
        /// </summary>
        public int UniqueOwnedStickers { get { return Stickers.Count(sticker => sticker.HasSticker); } }

        public bool HasLuckyMiniGame {
            // Needs one sticker that is both lucky and has its mini game.
            get { return Stickers.Any(s => s.IsLuckySticker && s.HasLuckyStickerMiniGame); }
        }

        public bool HasNew {
            get {
                for (var i = 0; i < Stickers.Count; i++) {
                    if (Stickers[i].IsNew) {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool IsComplete {
            get {
                foreach (var sticker in Stickers) {
                    // Completeness reads each definition's AmountOwned rather than HasSticker; a
                    // set with no stickers counts as complete.
                    if (sticker.Definition.AmountOwned == 0) {
                        return false;
                    }
                }
                return true;
            }
        }

        public void Initialize(StickerSetDefinition definition, List<StickerViewModel> stickers, int index) {
            Definition = definition;
            Stickers = stickers;
            Index = index;
        }
    }
}
