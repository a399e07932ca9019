/*
 * Tweens world euler angles, or local ones when IsLocal is set.
 */
using MideRel.JellyTween.Base;
using UnityEngine;

namespace MideRel.JellyTween {
  /// <summary>
  /// Tweens the euler angles of its transform.
  /// </summary>
  public class RotateTween : Vector3JellyTween {
    /// <summary>
    /// Each axis is interpolated on its own from the angles read at Play.
    /// </summary>
    protected override Vector3 Value {
      get { return IsLocal ? transform.localEulerAngles : transform.eulerAngles; }
      set {
        if(IsLocal) {
          transform.localEulerAngles = value;
        } else {
          transform.eulerAngles = value;
        }
      }
    }
  }
}
