/*
 * Pairs a promotion image's URL, fixed at construction, with the sprite made from it once it is
 * downloaded.
 */
using UnityEngine;

namespace BoardKings.Promotion
{
    public class PromotionImageData
    {
        public PromotionImageData(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }
        public Sprite Sprite { get; set; }
    }
}
