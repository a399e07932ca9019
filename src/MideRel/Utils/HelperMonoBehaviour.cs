using System;
using System.Collections;
using MideRel.Coroutines;
using MideRel.Coroutines.Yields;
using UnityEngine;

namespace MideRel.Utils {
  /// <summary>
  /// The framework's helper MonoBehaviour (JBMonoHelper.HelperGameObject): it runs coroutines (Unity's and the
  /// framework's JellyCoroutines) for plain classes, and tells of application pause and quit.
  /// </summary>
  public class HelperMonoBehaviour : MonoBehaviour {
    private readonly JBCoroutineYielder _yielder = new JBCoroutineYielder();

    public event Action<bool> ApplicationPause;

    public event Action ApplicationQuit;

    public JellyCoroutine StartJellyCoroutine(IEnumerator routine) {
      return _yielder.StartCoroutine(routine);
    }

    public JellyCoroutine<T> StartJellyCoroutine<T>(IEnumerator routine) {
      return _yielder.StartCoroutine<T>(routine);
    }

    private void Update() {
      _yielder.ProcessCoroutines();
    }

    private void OnApplicationPause(bool pause) {
      if(ApplicationPause != null) {
        ApplicationPause(pause);
      }
    }

    private void OnApplicationQuit() {
      if(ApplicationQuit != null) {
        ApplicationQuit();
      }
    }
  }
}
