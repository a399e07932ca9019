/*
 * Moves its transform by tweening position, or localPosition when IsLocal is set, starting from
 * the position read at Play.
 */
using MideRel.JellyTween.Base;
using UnityEngine;

namespace MideRel.JellyTween {
  public class MoveTween : Vector3JellyTween {
    protected override Vector3 Value {
      get { return IsLocal ? transform.localPosition : transform.position; }
      set {
        if(IsLocal) {
          transform.localPosition = value;
        } else {
          transform.position = value;
        }
      }
    }
  }
}
