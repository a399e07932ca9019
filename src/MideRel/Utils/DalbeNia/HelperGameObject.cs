using System.Collections;
using UnityEngine;

namespace MideRel.Utils.DalbeNia {
  /// <summary>
  /// Static access to JBMonoHelper's helper MonoBehaviour, under the name some callers use.
  /// </summary>
  public static class HelperGameObject {
    public static Coroutine StartCoroutine(IEnumerator routine) {
      return JBMonoHelper.HelperGameObject.StartCoroutine(routine);
    }

    public static void CleanUp() {
      JBMonoHelper.CleanUp();
    }
  }
}
