using UnityEngine;

namespace MideRel.Utils {
  public static class JBMonoHelper {
    private const string GAME_OBJECT_NAME = "JBMonoHelper";

    private static HelperMonoBehaviour _helper;

    /// <summary>
    /// The helper MonoBehaviour, on a GameObject that survives scene loads (created on first use).
    /// </summary>
    public static HelperMonoBehaviour HelperGameObject {
      get {
        if(_helper == null) {
          GameObject helperObject = new GameObject(GAME_OBJECT_NAME);
          Object.DontDestroyOnLoad(helperObject);
          _helper = helperObject.AddComponent<HelperMonoBehaviour>();
        }
        return _helper;
      }
    }

    /// <summary>
    /// Stops everything the helper runs and destroys it; the next use creates a new one.
    /// </summary>
    public static void CleanUp() {
      if(_helper == null) {
        return;
      }
      _helper.StopAllCoroutines();
      Object.Destroy(_helper.gameObject);
      _helper = null;
    }
  }
}
