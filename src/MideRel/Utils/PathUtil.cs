namespace MideRel.Utils {
  public static class PathUtil {
    /// <summary>
    /// Returns the path without the extension of its last part ("a/b.prefab" gives "a/b").
    /// </summary>
    public static string RemoveExtension(string path) {
      if(string.IsNullOrEmpty(path)) {
        return path;
      }
      int dotIndex = path.LastIndexOf('.');
      int separatorIndex = path.LastIndexOfAny(new[] { '/', '\\' });
      return dotIndex > separatorIndex ? path.Substring(0, dotIndex) : path;
    }
  }
}
