/*
 * Bundles a building-upgrade server response, a callback promise and the SelectedAmountOfStart
 * value into one serializable payload.
 */
using RSG;
using System;

namespace BoardKings.Building
{
  [Serializable]
  public class RateUsData
  {
    public ServerResponseBuildingUpgrade ServerResponseBuildingUpgrade { get; set; }
    public Promise CallbackPromise { get; set; }
    public int SelectedAmountOfStart { get; set; }
  }
}
