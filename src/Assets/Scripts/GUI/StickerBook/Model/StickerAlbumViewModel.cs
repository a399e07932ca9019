/*
 * Wraps an album definition together with its set view models, and derives album-wide flags and
 * progress from those sets each time they are read, without caching.
 */
using System.Collections.Generic;
using System.Linq;
using BoardKings.StickerSystem;

namespace BoardKings.GUI.StickerBook.Model {
    public class StickerAlbumViewModel {
        private const string HIDDEN_KEYWORD = "hidden";

        public StickerAlbumViewModel(StickerAlbumDefinition albumDefinition, List<StickerSetViewModel> sets) {
            Definition = albumDefinition;
            Sets = sets;
        }

        public StickerAlbumDefinition Definition { get; private set; }
        public List<StickerSetViewModel> Sets { get; private set; }

        /// <summary>
        /// True if any set has a lucky sticker that also has its mini game.
        /// </summary>
        public bool HasLuckyMiniGame {
            get {
                for (var i = 0; i < Sets.Count; i++) {
                    if (Sets[i].HasLuckyMiniGame) {
                        return true;
                    }
                }
                return false;
            }
        }

        public bool HasNew {
            get {
                for (var i = 0; i < Sets.Count; i++) {
                    if (Sets[i].HasNew) {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Every set must be complete, so an album with no sets counts as complete.
        /// </summary>
        public bool IsComplete {
            get {
                foreach (var set in Sets) {
                    if (!set.IsComplete) {
                        return false;
                    }
                }
                return true;
            }
        }

        public bool IsActive {
            get { return Definition.State == StickerAlbumStateType.Active; }
        }

        public bool IsHidden {
            get {
                // The album is hidden either by its flag or by an album id that contains "hidden"
                // in any letter case.
                return Definition.IsHidden || Definition.AlbumId.ToLower().Contains(HIDDEN_KEYWORD);
            }
        }

        public float AlbumProgression {
            get {
                // Progress is owned stickers over all stickers across every set, e.g. 30 of 120
                // gives 0.25; an album with no stickers gives 0.
                var albumStickers = Sets.SelectMany(model => model.Stickers).ToList();
                var numOwnedStickers = albumStickers.Count(sticker => sticker.HasSticker);
                return albumStickers.Count > 0 ? (float)numOwnedStickers / albumStickers.Count : 0f;
            }
        }
    }
}
