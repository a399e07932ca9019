namespace BoardKings.GUI.Popup
{
  /// <summary>
  /// Revert Landmark popup view
  /// </summary>
  public class PopupRevertLandmarkView : PopupView
  {
    #region Private
    #endregion
  }
}
