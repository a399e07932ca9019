using System.Collections.Generic;
using UnityEngine;

namespace MideRel.Extensions {
  public static class GameObjectExtensions {
    /// <summary>
    /// The hierarchy path ("Root/Panel/Item") from the nearest parent named rootName (or the top object) down to the object.
    /// </summary>
    public static string PathToParent(this GameObject gameObject, string rootName) {
      var names = new List<string>();
      for(Transform current = gameObject.transform; current != null; current = current.parent) {
        names.Insert(0, current.name);
        if(current.name == rootName) {
          break;
        }
      }
      return string.Join("/", names);
    }
  }
}
