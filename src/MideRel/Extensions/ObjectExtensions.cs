namespace MideRel.Extensions {
  public static class ObjectExtensions {
    /// <summary>
    /// True for null and for a destroyed Unity object.
    /// </summary>
    public static bool IsNull(this object value) {
      return value == null || (value is UnityEngine.Object && (UnityEngine.Object)value == null);
    }
  }
}
