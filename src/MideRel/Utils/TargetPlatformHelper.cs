namespace MideRel.Utils {
  /// <summary>
  /// The platform this build is deployed to, from the build's platform symbols (Editor when none is set).
  /// </summary>
  public static class TargetPlatformHelper {
    public static TargetPlatformType CurrentDeploymentPlatform {
      get {
#if UNITY_EDITOR
        return TargetPlatformType.Editor;
#elif AMAZON
        return TargetPlatformType.Amazon;
#elif UNITY_ANDROID
        return TargetPlatformType.Android;
#elif UNITY_IOS
        return TargetPlatformType.iOS;
#elif UNITY_WEBGL || UNITY_FACEBOOK
        return TargetPlatformType.Facebook;
#elif UNITY_WP8
        return TargetPlatformType.WindowsPhone8;
#elif UNITY_METRO
        return TargetPlatformType.Metro;
#else
        return TargetPlatformType.Editor;
#endif
      }
    }
  }
}
