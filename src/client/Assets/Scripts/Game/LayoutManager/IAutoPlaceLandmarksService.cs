/*
 * Contract that places all landmarks, returning an RSG promise, and reports whether auto-placement
 * is allowed.
 */
using RSG;

namespace BoardKings.LayoutTransition
{
    public interface IAutoPlaceLandmarksService
    {
        IPromise PlaceAllLandmarks();
        bool IsAllowedToAutoPlaceLandmarks();
    }
}
