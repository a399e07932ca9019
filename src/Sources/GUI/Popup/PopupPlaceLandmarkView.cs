namespace BoardKings.GUI.Popup
{
  /// <summary>
  /// Place Landmark popup view
  /// </summary>
  public class PopupPlaceLandmarkView : PopupView
  {
    #region Private
    #endregion
  }
}
