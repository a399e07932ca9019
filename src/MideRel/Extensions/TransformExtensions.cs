using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace MideRel.Extensions {
  /// <summary>
  /// Helpers on transforms and their children.
  /// </summary>
  public static class TransformExtensions {
    public static void SetPositionY(this Transform transform, float y) {
      Vector3 position = transform.position;
      transform.position = new Vector3(position.x, y, position.z);
    }

    public static IEnumerable<Transform> GetChildren(this Transform parent) {
      for(int i = 0; i < parent.childCount; i++) {
        yield return parent.GetChild(i);
      }
    }

    /// <summary>
    /// Destroys the children of the transform, except the ones to keep.
    /// </summary>
    public static void ClearChildren(this Transform parent, params Transform[] keep) {
      foreach(Transform child in parent.GetChildren().ToList()) {
        if(keep == null || !keep.Contains(child)) {
          Object.Destroy(child.gameObject);
        }
      }
    }

    /// <summary>
    /// Sets the layer of the transform's GameObject and of all its descendants.
    /// </summary>
    public static void SetLayer(this Transform transform, int layer) {
      transform.gameObject.layer = layer;
      foreach(Transform child in transform.GetChildren()) {
        child.SetLayer(layer);
      }
    }

    /// <summary>
    /// The first T on the component's GameObject or on one of its parents (active or not).
    /// </summary>
    public static T GetComponentInParents<T>(this Component component) where T : class {
      for(Transform current = component.transform; current != null; current = current.parent) {
        T found = current.GetComponent<T>();
        if(found != null) {
          return found;
        }
      }
      return null;
    }
  }
}
