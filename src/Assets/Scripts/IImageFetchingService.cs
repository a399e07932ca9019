/*
 * Loads a Sprite from a URL asynchronously; this default of 50 applies when calling through the
 * interface.
 */
using RSG;
using UnityEngine;

namespace BoardKings.Services
{
    public interface IImageFetchingService
    {
        IPromise<Sprite> LoadImage(string url, float timeout = 50f);
    }
}
