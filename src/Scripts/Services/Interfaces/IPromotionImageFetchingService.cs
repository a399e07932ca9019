/*
 * Loads a promotion sprite from a URL; the timeout parameter defaults to 50.
 */
using RSG;
using UnityEngine;

namespace BoardKings.Services
{
    public interface IPromotionImageFetchingService
    {
        IPromise<Sprite> LoadImage(string url, float timeout = 50f);
    }
}
