/*
 * Mutable badge settings shared with ShopStickerPackBadge. Changing properties doesn't redraw
 * anything; calling Update raises VisualDataUpdated so subscribed badges redraw.
 */
using System;
using MideRel.Extensions;
using UnityEngine;

namespace BoardKings.GUI
{
    public class StickerPackBadgeVisualData
    {
        public event Action VisualDataUpdated;   

        public Sprite StyleImage { get; set; }
        public int StickersCount { get; set; }
        public int NumberOfStars { get; set; }
        public string StickersOfRarityText { get; set; }
        public Color StyleColor { get; set; }
        /// <summary>
        /// When null, the badge colors its title with StyleColor instead.
        /// </summary>
        public Color? TextColor { get; set; }

        public void Update()
        {
            VisualDataUpdated.SafeInvoke();
        }
        
    }
}
