using MideRel.JellyTween.Base;
using UnityEngine;

namespace MideRel.JellyTween {
  /// <summary>
  /// Tweens the local scale of its transform.
  /// </summary>
  public class ScaleTween : Vector3JellyTween {
    protected override Vector3 Value {
      get { return transform.localScale; }
      set { transform.localScale = value; }
    }
  }
}
