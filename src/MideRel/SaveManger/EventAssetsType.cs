namespace MideRel.SaveManger {
  /// <summary>
  /// The set of event assets the game loads (the name of its folder under Events/).
  /// </summary>
  public enum EventAssetsType {
    Regular
  }
}
