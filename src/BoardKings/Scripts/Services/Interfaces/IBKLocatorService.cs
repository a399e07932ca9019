using System;
using BoardKings.Types;
using Object = UnityEngine.Object;

namespace BoardKings.Services
{
    /// <summary>
    /// Service that exposes the locations in the game.
    /// The locations are locatable by using BKLocationType.
    /// 
    /// For example, say you want to get the position of the Bulletin under the Card Slot button,
    /// You can use the GetLocation method and pass BKLocationType.Bulletin.
    /// </summary>
    public interface IBKLocatorService
    {
        UnityEngine.Vector3 GetLocation(BKLocationType location);
    }
}
