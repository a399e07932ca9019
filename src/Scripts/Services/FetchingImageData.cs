/*
 * Pairs an image URL, fixed at construction, with a sprite slot that callers fill in later.
 */
using UnityEngine;

namespace BoardKings.Services
{
    public class FetchingImageData
    {
        public FetchingImageData(string url)
        {
            Url = url;
        }

        public string Url { get; private set; }
        public Sprite Sprite { get; set; }
    }
    
}
