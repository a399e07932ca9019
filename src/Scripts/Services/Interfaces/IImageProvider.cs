/*
 * Loads sprites from URLs, one at a time or as a batch.
 */
using RSG;
using UnityEngine;

namespace BoardKings.Services
{
    public interface IImageProvider
    {
        IPromise<Sprite> GetImageSprite(string url);
        IPromise<Sprite[]> LoadImages(string[] urls);
    }
}
