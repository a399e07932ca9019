using MideRel.JellyTween.Base.Easing;
using UnityEngine;

namespace MideRel.JellyTween.Base {
  /// <summary>
  /// Tweens a Vector3 of its transform (position, rotation or scale) from its value at Play to Target,
  /// in local space when IsLocal is set.
  /// </summary>
  public abstract class Vector3JellyTween : BaseJellyTween {
    public Vector3 Target;
    public bool IsLocal;

    private Vector3 _from;

    protected abstract Vector3 Value { get; set; }

    protected override void OnTweenStarted() {
      _from = Value;
    }

    protected override void ApplyProgress(float easedProgress) {
      Value = _from + (Target - _from) * easedProgress;
    }

    /// <summary>
    /// Tweens the target's T (added if it has none) to the given value, and returns it.
    /// </summary>
    public static T Play<T>(GameObject target, Vector3 to, float duration, EaseType ease, float delay = 0f, bool isLocal = false)
        where T : Vector3JellyTween {
      T tween = target.GetComponent<T>();
      if(tween == null) {
        tween = target.AddComponent<T>();
      }
      tween.Target = to;
      tween.Duration = duration;
      tween.Ease = ease;
      tween.Delay = delay;
      tween.IsLocal = isLocal;
      tween.Play();
      return tween;
    }
  }

  public static class Vector3JellyTweenExtensions {
    public static T Play<T>(this GameObject target, Vector3 to, float duration, EaseType ease, float delay = 0f, bool isLocal = false)
        where T : Vector3JellyTween {
      return Vector3JellyTween.Play<T>(target, to, duration, ease, delay, isLocal);
    }
  }
}
